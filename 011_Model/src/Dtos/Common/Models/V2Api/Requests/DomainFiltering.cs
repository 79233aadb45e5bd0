/*
 * Request parameter types for domain filter rules: reading the users of a rule, adding users to it
 * and removing users from it, switching a rule on or off, and setting an account scope's allow-all
 * flag. Each type inherits the common request base and identifies its target by integer ids.
 */
namespace CalmeMex.Model.Common.V2Api.DomainFiltering
{
    using Models;
    using System.Collections.Generic;

    // interface requests
    #region filterusersmodal
    public class DomainFilterUsersRequestParameters : RequestMessageBaseParameters
    {
        public int PartyId { get; set; }
        public int AccountId { get; set; }
        public int DomainAccountListingRuleId { get; set; }
    }

    public class ManageDomainFilterUsersRequestParameters : RequestMessageBaseParameters
    {
        public int PartyId { get; set; }

        public int AccountId { get; set; }
        public int DomainAccountListingRuleId { get; set; }

        /// <summary>
        /// Parties to add and parties to remove travel as separate lists, and each item carries
        /// only a party id.
        /// </summary>
        public List<FilterUserModel> UsersToBeAdded { get; set; }
        public List<FilterUserModel> UsersToBeRemoved { get; set; }

        public class FilterUserModel
        {
            public int PartyId { get; set; }
        }
    }

    public class ToggleDomainFilterRequestParameters : RequestMessageBaseParameters
    {
        public int DomainAccountListingRuleId { get; set; }
        public int AccountId { get; set; }
        public int PartyId { get; set; }
        public bool IsActive { get; set; }
        public int SystemUserId { get; set; }
    }

    public class ToggleAccountScopeFilterRequestParameters : RequestMessageBaseParameters
    {
        public int AccountId { get; set; }
        public int PartyId { get; set; }
        public bool AllowAll { get; set; }
    }
    #endregion
}
