/*
 * Returns the AdcUrl and a nonce in answer to a begin-login request.
 */
namespace CalmeMex.Model.Common.V3Api.Payloads
{
    public class BeginLoginResponsePayload
    {
        public string AdcUrl { get; set; }
        public string Nonce { get; set; }
    }
}
