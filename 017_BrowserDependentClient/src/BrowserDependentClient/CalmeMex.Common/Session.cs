using System;
using System.Threading.Tasks;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.SystemUser;

namespace CalmeMex.Common
{
    /// <summary>
    /// The logged-in user's session with the CalmeMex web API (016's App and 017's Audit and AppAccessPolicy sign their requests with it)
    /// </summary>
    public class Session
    {
        /// <summary>
        /// The web API (the address 017's other files name)
        /// </summary>
        public static Uri ServiceUri { get; set; } = new Uri("https://app.vault.example/");

        /// <summary>
        /// The cloud's messaging hubs (016's App appends UserMessagingHub, as 002 and 024 do)
        /// </summary>
        public static Uri MessagingHubUri { get; set; } = new Uri("https://msg.example/");

        /// <summary>
        /// How long a call to the web API may take (as 017's ContentScriptSiteExceptionDictionary waits)
        /// </summary>
        public static TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(15);

        public string SystemUserIdentifier { get; set; }

        public string SessionIdentifier { get; set; }

        public int? UserSessionId { get; set; }

        public int AccountId { get; set; }

        public int SystemUserId { get; set; }

        /// <summary>
        /// Whether the server still knows the session: the call 024's CheckSession makes
        /// </summary>
        public async Task<bool> TestSession()
        {
            if (string.IsNullOrEmpty(SessionIdentifier))
                return false;

            ApiBaseResponse<SystemUserIdentityModel> response = await new ApiClient2(ServiceUri, false)
                .FetchAsync<RequestMessageBaseParametersV3, ApiBaseResponse<SystemUserIdentityModel>>("/api/v3/SystemUser/GetLoggedInSystemUserIdentity",
                    new RequestMessageBaseParametersV3 { SessionIdentifier = SessionIdentifier, SystemUserIdentifier = SystemUserIdentifier, UserSessionId = UserSessionId })
                .ConfigureAwait(false);

            return response.Successful;
        }

        /// <summary>
        /// Forgets the session (on logging out)
        /// </summary>
        public void Clear()
        {
            SystemUserIdentifier = null;
            SessionIdentifier = null;
            UserSessionId = null;
            AccountId = 0;
            SystemUserId = 0;
        }
    }
}
