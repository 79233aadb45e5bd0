/*
 * V3 parameters for private service calls, with an HMAC key that is kept out of JSON.
 */
using Newtonsoft.Json;

namespace CalmeMex.Model.Common.V3Api
{
    public class PrivateServiceRequestParametersV3 : RequestMessageBaseParametersV3
    {
        [JsonIgnore]
        public string PrivateHmacKey { get; set; }

        public bool IsPrivateServiceRequest { get; set; }

        public PrivateServiceRequestParametersV3(string hmacKey)
        {
            this.PrivateHmacKey = hmacKey;
            // Set once here: a null or empty key clears the flag, a whitespace key sets it, and
            // later changes to PrivateHmacKey leave it as is.
            this.IsPrivateServiceRequest = !string.IsNullOrEmpty(hmacKey);
        }
    }
}
