#region Using Directives

#endregion

namespace CalmeMex.Model.Common.Models.SAML
{
    /// <summary>
    /// Models the configuration required to create a SAML provider
    /// </summary>
    public class SamlConfigurationModel
    {
        /// <summary>
        /// Gets or sets the certificate data.
        /// </summary>
        /// <value>
        /// The certificate data.
        /// </value>
        public CertificateConfigurationModel CertificateData { get; set; }

        /// <summary>
        /// Gets or sets the certificate data for 256 bit.
        /// </summary>
        /// <value>
        /// The certificate data.
        /// </value>
        public CertificateConfigurationModel Certificate256Data { get; set; }

        /// <summary>
        /// Gets or sets the issuer id URL.
        /// </summary>
        /// <value>
        /// The issuer id URL.
        /// </value>
        public string IssuerIdUrl { get; set; }

        /// <summary>
        /// Gets or sets the logout URL.
        /// </summary>
        /// <value>
        /// The logout URL.
        /// </value>
        public string LogoutUrl { get; set; }

        /// <summary>
        /// Gets or sets the login URL.
        /// </summary>
        /// <value>
        /// The login URL.
        /// </value>
        public string LoginUrl { get; set; }

        /// <summary>
        /// Gets or sets the saml service provider URL.
        /// </summary>
        /// <value>
        /// The saml service provider URL.
        /// </value>
        public string CalmeMexSpUrl { get; set; }

        /// <summary>
        /// Gets or sets the idp metadata.
        /// </summary>
        /// <value>
        /// The idp metadata.
        /// </value>
        public string IDPMetadata { get; set; }

        /// <summary>
        /// Gets or sets the assertion consumer service URL.
        /// </summary>
        /// <value>
        /// The assertion consumer service URL.
        /// </value>
        public string AssertionConsumerServiceUrl { get; set; }

        /// <summary>
        /// Gets or sets the entity id.
        /// </summary>
        /// <value>
        /// The entity id.
        /// </value>
        public string EntityId { get; set; }

        /// <summary>
        /// Gets or sets the SP metadata.
        /// </summary>
        /// <value>
        /// The SP metadata.
        /// </value>
        public string SPMetadata { get; set; }
    }
}
