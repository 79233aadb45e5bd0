using Newtonsoft.Json;

namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    /// <summary>
    /// Example response:
    /// 
    /// 200 OK
    /// {
    ///     "enroll_portal_url": null,
    ///     "devices": [{
    ///         "capabilities": ["auto", "push", "sms", "phone", "mobile_otp"],
    ///         "display_name": "Android (335178)",
    ///         "default_device": "phone1",
    ///         "device": "phone1",
    ///         "security_warnings": [],
    ///         "type": "phone",
    ///         "sms_nextcode": true,
    ///         "name": "Android (335178)"
    ///     }],
    ///     "result": "auth",
    ///     "status_msg": "Account is active"
    /// }
    /// </summary>
    public class PreauthResponse
    {
        /// <summary>
        /// This value MUST contain the portal URL instructions to userswho are not enrolled. This value
        /// will be NULL if this integration is not using the Duo Universal Prompt.
        /// </summary>
        [JsonProperty("enroll_portal_url")]
        public string EnrolPortalUrl { get; set; }

        [JsonProperty("devices")]
        public Device[] Devices { get; set; }

        /// <summary>
        /// Status message of the authentication session. It does not
        /// indicate success or failure. However, this value MUST contain
        /// the valid login form URL instructions to users who are not
        /// enrolled. Neither this nor any other string value except that of
        /// enroll_portal_url should be relied upon.
        /// 
        /// "status_msg": "Account is active" indicates status ok / can proceed
        /// </summary>
        [JsonProperty("status_msg")]
        public string StatusMessage { get; set; }

        [JsonProperty("result")]
        public PreauthResult Result { get; set; }
    }
}
