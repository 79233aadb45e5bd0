using System;

namespace CalmeMex.Model.Common.Models
{
    /// <summary>
    /// class for return data on the admin/management portal for
    /// the AuthenticationIdentityProviderModel
    /// </summary>
    public class AuthenticationIdentityProviderModel
    {
        /// <summary>
        /// The Id of the Identity provider
        /// </summary>
        public int AuthenticationIdentityProviderId { get; set; }

        /// <summary>
        /// The Identifier of the identity providers
        /// </summary>
        public string Identifier { get; set; }
        /// <summary>
        /// Signing RSA certificate
        /// </summary>
        public string SigningRsaCertificate { get; set; }
        /// <summary>
        /// Password for the certificate
        /// </summary>
        public string SigningRsaCertificatePassword { get; set; }
        /// <summary>
        /// Signing Certificate used by the identity Provider
        /// </summary>
        public string IdentityProviderCertificatePEM { get; set; }
        /// <summary>
        /// Client Id for oAuth2TokenPair
        /// </summary>
        public string ClientId { get; set; }
        /// <summary>
        /// Client Secret for oAuth2TokenPair
        /// </summary>
        public string ClientSecret { get; set; }
        /// <summary>
        /// Enpoint of the OpenId connect well Known endpoint
        /// </summary>
        public string WellKnown { get; set; }

        /// <summary>
        /// Account Login Belongs to
        /// </summary>
        public int AccountId { get; set; }
        /// <summary>
        /// Is its enabled
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// The name or description of the Identity Provider
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The Issuer Endpoint
        /// </summary>
        public string Issuer { get; set; }
        /// <summary>
        /// The Protocol this login uses, SAML or OPENID
        /// </summary>
        public string AuthenticationProtocolType { get; set; }
        /// <summary>
        /// The Id of the type of authentication protocol
        /// </summary>
        public int AuthenticationProtocolTypeId { get; set; }
        /// <summary>
        /// Uri for login of the Identity provider
        /// </summary>
        public string IdentityProviderLoginUrl { get; set; }
        /// <summary>
        /// Certificate configuration
        /// </summary>
        public CertificateConfigurationModel CertificateConfiguration { get; set; }
        /// <summary>
        /// Decrypted SigningRsaCertificate
        /// </summary>
        public string DecryptedSigningRsaCertificate { get; set; }
        public string DecryptedSigningRsaCertificatePassword { get; set; }
    }
}
