/*
 * Audit search filters: username and title prefixes, string start and end dates, and optional
 * entry type, SAML provider, template, account and listing rule ids.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.Searching
{
    public class UserAuditSearchRequestParameters : SearchRequestBaseParameters
    {
        public string StartOfUsername { get; set; }

        public string StartOfTitle { get; set; }

        public int? AuditEntryTypeId { get; set; }

        public string StartDate { get; set; }

        public string EndDate { get; set; }

        public int? SamlAccountServiceProviderId { get; set; }

        public int? DataSetInstanceTemplateId { get; set; }

        public int? AccountId { get; set; }

        public int? DomainAccountListingRuleId { get; set; }
    }
}
