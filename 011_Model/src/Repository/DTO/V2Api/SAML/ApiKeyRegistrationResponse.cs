/*
 * Returns PEM text for the account's signing and encryption certificates, each with its password,
 * plus a separate encryption public key PEM.
 */
namespace CalmeMex.Model.Common.V2Api.SAML
{
    public class ApiKeyRegistrationResponse
    {
        public string AccountSigningCertificatePEM { get; set; }
        public string AccountSigningCertificatePassword { get; set; }
        public string AccountEncryptionCertificatePublicKeyPEM { get; set; }
        public string AccountEncryptionCertificatePEM { get; set; }
        public string AccountEncryptionCertificatePassword { get; set; }
    }
}
