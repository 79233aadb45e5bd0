/*
 * Step model chosen for type id 101, adding the authenticator code, secret key and barcode URL to
 * the base step fields.
 */
namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep
{
    public class GoogleAuthenticatorAuthenticationSessionStepModel : BaseAuthenticationSessionStepModel
    {
        public string GoogleAuthenticatorCode { get; set; }
        public string SecretKey { get; set; }
        public string BarcodeUrl { get; set; }
    }
}
