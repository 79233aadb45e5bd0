/*
 * Adds one DomainAccountListingRuleModel to the members inherited from UserMessagingHubParameters.
 */
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.UserMessagingHub
{
    public class NotifyDomainAccountListingRuleUpdatedParameters : UserMessagingHubParameters
    {
        public DomainAccountListingRuleModel DomainAccountListingRule { get; set; }
    }
}
