/*
 * Describes one SAML identity provider of an account, with its identifier, issuer, login URL,
 * enabled flag and certificate settings. The signing certificate and its password are held twice,
 * once as plain properties and once with a Decrypted prefix. The class does nothing to convert
 * between the two.
 */
namespace CalmeMex.Model.Common.Models
{
    public class SamlAccountIdentityProviderModel
    {
        public int SamlAccountIdentityProviderId { get; set; }
        public string Identifier { get; set; }
        public string SigningRsaCertificate { get; set; }
        public string SigningRsaCertificatePassword { get; set; }
        public string IdentityProviderCertificatePEM { get; set; }
        public int AccountId { get; set; }
        public bool Enabled { get; set; }
        public string Name { get; set; }
        public string Issuer { get; set; }
        public string IdentityProviderLoginUrl { get; set; }
        public CertificateConfigurationModel CertificateConfiguration { get; set; }

        /// <summary>
        /// Kept apart from the stored values above and set only by callers; nothing here fills
        /// these.
        /// </summary>
        public string DecryptedSigningRsaCertificate { get; set; }
        public string DecryptedSigningRsaCertificatePassword { get; set; }
    }
}
