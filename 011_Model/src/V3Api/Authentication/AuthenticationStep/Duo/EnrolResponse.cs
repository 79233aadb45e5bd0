using Newtonsoft.Json;

namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    /// <summary>
    /// Should use /enroll_status to check whether this code has been used.
    /// </summary>
    public class EnrolResponse
    {
        [JsonProperty("activation_barcode")]
        public string ActivationBarcode { get; set; }

        [JsonProperty("activation_code")]
        public string ActivationCode { get; set; }

        /// <summary>
        /// Seconds since Unix epoch
        /// </summary>
        [JsonProperty("expiration")]
        public uint Expiration { get; set; }

        [JsonProperty("user_id")]
        public string UserId { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }
    }
}
