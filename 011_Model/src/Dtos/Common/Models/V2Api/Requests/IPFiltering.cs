/*
 * Request and response types for IP range filtering: reading the users tied to a range, setting a
 * service login scope's allow-all flag, switching a range on or off, and creating a range from
 * start and end addresses given as strings. Each request type inherits the common request base.
 */
using System;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V2Api.IPFiltering
{
    // interface requests
    #region filterusersmodal
    public class FilterUsersRequestParameters : RequestMessageBaseParameters
    {
        public int PartyId { get; set; }
        public int AccountId { get; set; }
        public int IpRangeId { get; set; }
    }

    public class ToggleServiceScopeFilterRequestParameters : RequestMessageBaseParameters
    {
        public int ServiceIpLoginScopeId { get; set; }
        public bool AllowAll { get; set; }
    }
    #endregion

    #region Ip Range API
    public class ToggleIPFilterRequestParameters : RequestMessageBaseParameters
    {
        public int IpRangeId { get; set; }
        public int AccountId { get; set; }
        public int PartyId { get; set; }
        public int SystemUserId { get; set; }
        public bool IsActive { get; set; }
    }

    public class CreateIPFilterRequestParameters : RequestMessageBaseParameters
    {
        public string Name { get; set; }
        public string FromIP { get; set; }
        public string ToIP { get; set; }
        public bool IsActive { get; set; }

        public int AccountId { get; set; }
        public int IpRangeId { get; set; }
        public int ServiceId { get; set; }
        public int SystemUserId { get; set; }
    }


    /// <summary>
    /// This type adds nothing to the base response, so callers read only the common response
    /// fields.
    /// </summary>
    public class IPFilterStatusResponse : ApiBaseResponse
    {
       
    }
    #endregion
}
