/*
 * Holds one account's domain scope as an allow-all flag and a list of domain rules.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class AccountDomainScopeModel
    {
        public bool AllowAll { get; set; }
        public int AccountId { get; set; }
        public List<DomainAccountListingRuleModel> DomainRanges { get; set; }
    }
}
