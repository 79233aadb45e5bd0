using CalmeMex.Model.Common.Enumerations;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V3Api.OIDC
{
    /// <summary>
    /// Carries an authorization request: the standard fields such as response_type, client_id,
    /// redirect_uri, scope, state and nonce, plus internal values like a user session identifier,
    /// system user id, unlock authentication session and a redirect response string.
    /// </summary>
    public class OidcAuthRequestModel
    {
        /// <summary>
        /// Creates InternalAction up front so it is never null on a new instance.
        /// </summary>
        public OidcAuthRequestModel()
        {
            InternalAction = new OidcInternalAction();
        }
        /// <summary>
        /// request, request_uri and response_mode are public fields, not properties, so reflection
        /// over properties alone will not see them.
        /// </summary>
        public string request;
        public string request_uri;
        public string nonce { get; set; }
        public int max_age { get; set; }
        public string response_type { get; set; }
        public string state { get; set; }
        public string client_id { get; set; }
        public string redirect_uri { get; set; }
        public string scope { get; set; }
        public string prompt { get; set; }
        public string UserSessionIdentifier { get; set; }
        public string login_hint { get; set; }
        public string claims { get; set; }
        public string Authority { get; set; }
        public string response_mode;
        public OidcInternalAction InternalAction { get; set; }
        public V3Api.Authentication.UserAuthentication3Model AccountAppAccessPolicyUnlockAuthenticationSession { get; set; }
        public int SystemUserId { get; set; }
        public string RedirectResponse { get; set; }
    }
}
