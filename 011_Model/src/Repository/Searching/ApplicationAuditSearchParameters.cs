using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.Searching
{
    /// <summary>
    /// Search for Audit elements
    /// </summary>
    public class ApplicationAuditSearchParameters : SearchRequestBaseParameters
    {
        /// <summary>
        /// [optional] The SAML SP ID
        /// </summary>
        public int? SamlAccountServiceProviderId { get; set; }

        /// <summary>
        /// [optional] The DataSetInstanceTemplateId of the application for the SAML SP ID
        /// </summary>
        public int? DataSetInstanceTemplateId { get; set; }
        public string StartOfUsername { get; set; }

        public string ApplicationName { get; set; }
    }

    /// <summary>
    /// Auto complete suggestion item
    /// </summary>
    public class ApplicationAutoCompleteSuggestionModel
    {
        /// <summary>
        /// [possible] The SAML SP ID
        /// </summary>
        public int? SamlAccountServiceProviderId { get; set; }

        /// <summary>
        /// [possible] The DataSetInstanceTemplateId of the application for the SAML SP ID
        /// </summary>
        public int? DataSetInstanceTemplateId { get; set; }

        /// <summary>
        /// [required] The name of the SAML SP or DataSetInstnaceTemplate
        /// </summary>
        public string ApplicationName { get; set; }
    }
}
