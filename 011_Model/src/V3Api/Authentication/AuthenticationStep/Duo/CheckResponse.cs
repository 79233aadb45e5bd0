/*
 * Reads the "time" field of a Duo check reply into an unsigned integer.
 */
using Newtonsoft.Json;

namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    public class CheckResponse
    {
        [JsonProperty("time")]
        public uint Time { get; set; }
    }
}
