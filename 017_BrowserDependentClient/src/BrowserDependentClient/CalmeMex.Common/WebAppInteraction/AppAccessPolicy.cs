/*
 * Asks the v3 API to open an unlock session for the bookmark's enforced app access policy and
 * turns the answer into a browser URL. The request is HMAC-signed with the session identifier as a
 * client key, and the policy id is the only payload. The result is a link to the UnlockApplication
 * page carrying the returned authentication session id and validation code. The result is null
 * when the API reports failure.
 */
using MBase = CalmeMex.Model.Common.V2Api.RequestMessageBaseParameters;
using MBase3 = CalmeMex.Model.Common.V3Api.UnifiedRequestMessageBaseParametersT<int>;
using System.Threading.Tasks;
using CalmeMex.Common.Models;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.Authentication;

namespace CalmeMex.Common.WebAppInteraction
{
    public static class AppAccessPolicy
    {
        public static async Task<string> CreateUnlockSession(IApiClient2 apiClient2, Session session, Bookmark bookmark)
        {
            // EnforcedAccountAppAccessPolicyId is read through .Value, so callers must only use
            // this for bookmarks that have a policy id; a null id throws
            // InvalidOperationException.
            MBase3 m = new MBase3
            {
                ClientIdentifier = session.SystemUserIdentifier,
                HmacSigningKey = session.SessionIdentifier,
                HmacSigningKeyType = HmacSigningKeyType.Client,
                UserSessionId = session.UserSessionId,
                UseHMAC = true,
                Payload = bookmark.EnforcedAccountAppAccessPolicyId.Value
            };
            // ConfigureAwait(true) resumes on the captured context, so callers on a UI thread
            // continue there.
            var response = await apiClient2.PostAsync<MBase3, ApiBaseResponse<UserAuthentication3Model>>("/api/v3/AccountAppAccessPolicy/CreateAccountAppAccessPolicyUnlockSession", m).ConfigureAwait(true);

            // Payload is only read after a successful response.
            return response.Successful ? $"{"https://app.vault.example"}/Login/UnlockApplication?uasId={response.Payload.UserAuthenticationSessionId}&vc={response.Payload.ValidationCode}" : null;
        }
    }
}
