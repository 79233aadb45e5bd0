using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V3Api.OIDC
{
    /// <summary>
    /// Carries a token request: the standard client_id, client_secret, code, grant_type and
    /// refresh_token fields, plus internal provider and user identifiers, an authority string and
    /// an OpenIdConnectTokenRequestModel.
    /// </summary>
    public class OIDCTokenRequestModel
    {
        public string client_id { get; set; }
        public string client_secret { get; set; }
        public string code { get; set; }
        public string grant_type { get; set; }
        public string redirect_url { get; set; }
        public string refresh_token { get; set; }
        public string OpenIdConnectProviderIdentifier { get; set; }
        public int SystemUserId { get; set; }
        /// <summary>
        /// These ids are nullable so an unknown provider user or provider differs from id 0;
        /// SystemUserId is plain int and defaults to 0.
        /// </summary>
        public int? OpenIdConnectProviderUserId { get; set; }
        public int? OpenIdConnectProviderId { get; set; }
        public string Authority { get; set; }
        public OpenIdConnectTokenRequestModel OAuthToken { get; set; }
    }
}
