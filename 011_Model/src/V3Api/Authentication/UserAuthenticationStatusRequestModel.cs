/*
 * Requests the status of an authentication session. The session may be identified by session id,
 * validation code, username, account and user, and the nullable ids may be left unset. The request
 * also carries flags for AD password reset and unlock-only sessions, plus a preferred step typed
 * as the base step model.
 */
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V3Api.Authentication
{
    public class UserAuthenticationStatusRequestModel : RequestMessageBaseParametersV3
    {
        public int? UserAuthenticationSessionId { get; set; }
        public string ValidationCode { get; set; }
        public string Username { get; set; }
        public int? AccountId { get; set; }
        public int? SystemUserId { get; set; }

        public bool IsADPasswordResetSession { get; set; }
        public string CalmeMexDomain { get; set; }
        public string UserCookieIdentifier { get; set; }
        public int? AccountAppAccessPolicyId { get; set; }
        public string SamlAccountIdentityProviderName { get; set; }

        public bool UnlockAccountOnly { get; set; }
        public BaseAuthenticationSessionStepModel PreferedUserAuthenticationSessionStep { get; set; }
    }
}
