/*
 * Names an IP range by id with party and account ids, plus two lists of party ids, wrapped in
 * FilterUserModel, to add to or remove from that range.
 */
namespace CalmeMex.Model.Common.V2Api.IPFiltering
{
    using System.Collections.Generic;

    public class ManageIPFilterUsersRequestParameters : RequestMessageBaseParameters
    {
        public int PartyId { get; set; }

        public int AccountId { get; set; }

        public int IpRangeId { get; set; }

        public List<FilterUserModel> UsersToAdd { get; set; }

        public List<FilterUserModel> UsersToRemove { get; set; }

        public class FilterUserModel
        {
            public int PartyId { get; set; }
        }
    }
}
