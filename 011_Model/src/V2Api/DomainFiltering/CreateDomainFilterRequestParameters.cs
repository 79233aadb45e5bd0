/*
 * Flat parameters for creating a domain filter: the domain text, an active flag, and account,
 * rule-type, listing-rule, party and system-user ids.
 */
namespace CalmeMex.Model.Common.V2Api.DomainFiltering
{
    public class CreateDomainFilterRequestParameters : RequestMessageBaseParameters
    {
        #region Properties

        public string Domain { get; set; }
        public bool IsActive { get; set; }
        public int AccountId { get; set; }
        public int DomainRuleTypeId { get; set; }
        public int DomainAccountListingRuleId { get; set; }
        public int PartyId { get; set; }
        public int SystemUserId { get; set; }

        #endregion
    }
}
