/*
 * Carries a nonce and a Base64-encoded PEM public key together.
 */
namespace CalmeMex.Model.Common.AdcApi
{
    public class CompleteLoginRequestParameters
    {
        public string Nonce { get; set; }

        public string PublicKeyPemBase64 { get; set; }
    }
}
