/*
 * Pairs the SAML response XML with an optional unlock authentication session.
 */
using CalmeMex.Model.Common.V3Api.Authentication;

namespace CalmeMex.Model.Common.V2Api.SAML
{
    public class SamlResponsePayload
    {
        public string SamlResponseXml { get; set; }

        public UserAuthentication3Model AccountAppAccessPolicyUnlockAuthenticationSession { get; set; }

    }
}
