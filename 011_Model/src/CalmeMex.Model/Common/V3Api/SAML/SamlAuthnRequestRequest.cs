/*
 * Asks for a SAML authentication request for an account directory or identity provider, each given
 * by an optional id.
 */
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V3Api.SAML
{
    public class SamlAuthnRequestRequest
    {
        public int? AccountDirectoryId { get; set; }
        public int? SamlAccountIdentityProviderId { get; set; }
    }
}
