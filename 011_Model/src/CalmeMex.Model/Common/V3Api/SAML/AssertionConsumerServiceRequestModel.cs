/*
 * Carries a SAML response XML and relay state, along with an API key and the ids that identify the
 * account directory and the identity provider.
 */
namespace CalmeMex.Model.Common.V3Api.SAML
{
    public class AssertionConsumerServiceRequestModel
    {
        public string ApiKey { get; set; }
        public int? AccountDirectoryId { get; set; }
        public string AccountDirectoryGuid { get; set; }
        public string SamlResponseXml { get; set; }
        public string RelayState { get; set; }
        public string SamlAccountIdentityProviderIdentifier { get; set; }
    }
}
