/*
 * Adds application filters to the shared search request fields: optional SAML provider and
 * template ids, username and title prefixes, a display name and a list of application type ids.
 */
using CalmeMex.Model.Common.V2Api;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Searching
{
    public class ApplicationSearchParameters : SearchRequestBaseParameters
    {
        public int? SamlAccountServiceProviderId { get; set; }
        public int? DataSetInstanceTemplateId { get; set; }
        public string StartOfUsername { get; set; }
        public string StartOfTitle { get; set; }
        public List<int> ApplicationTypes { get; set; }
        public string DisplayName { get; set; }
    }

}
