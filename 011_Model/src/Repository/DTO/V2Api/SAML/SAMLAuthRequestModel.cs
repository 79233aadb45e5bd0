/*
 * Carries the inputs of a SAML authentication request: the user by name or optional id, the
 * service provider, the request XML, the reply reference and the session.
 */
namespace CalmeMex.Model.Common.V2Api.SAML
{
    public class SAMLAuthRequestModel
    {
        public string Username { get; set; }
        public int? SystemUserId { get; set; }
        public string HashIdentifier { get; set; }
        public int? SamlAccountServiceProviderId { get; set; }
        public string SamlAuthnRequestXml { get; set; }
        public string InResponseTo { get; set; }
        public string SessionIdentifier { get; set; }

    }
}
