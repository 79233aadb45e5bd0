using Newtonsoft.Json;

namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    /// <summary>
    /// Maps the snake_case keys of a Duo auth reply. A key absent from the JSON leaves its string
    /// property null.
    /// </summary>
    public class AuthResponse
    {
        // This will attempt to parse success or failure when GET /auth/v2/auth is
        // called for asynchronous push login. If it is unable to parse when called
        // with a valid transaction id set with tx, the Result will be undefined.
        [JsonProperty("result")]
        public AuthResult Result { get; set; }

        // This will only be returned when GET /auth/v2/auth is called with an async
        // txid. This can be used to determine if the AuthResult has been determined
        // and whether or not the async API call can
        // successfully return an AuthResult.
        [JsonProperty("status")]
        public string Status { get; set; }

        // Human readable Status message.  “status_msg” can assist in waiting for approval of a login request if Result is not determined.
        // Status is not solely present for an async API call. Additionally, “status_msg” will not always be returned. 
        [JsonProperty("status_msg")]
        public string StatusMessage { get; set; }

        // This parameter will only exist if the device that requested the /preauth
        // has been previously configured to use trusted devices. 
        [JsonProperty("trusted_device_token")]
        public string TrustedDeviceToken { get; set; }
    }
}
