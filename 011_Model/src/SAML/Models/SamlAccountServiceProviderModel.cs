namespace CalmeMex.Model.Common.Models.SAML
{
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Models a saml equipped service provider
/// </summary>
public class SamlAccountServiceProviderModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the saml account service provider id.
    /// </summary>
    /// <value>
    /// The saml account service provider id.
    /// </value>
    public int SamlAccountServiceProviderId { get; set; }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>
    /// The description.
    /// </value>
    public string Description { get; set; }

    /// <summary>
    /// Gets or sets the SAML response signing certificate.
    /// </summary>
    /// <value>
    /// The certificate pem.
    /// </value>
    public string CertificatePEM { get; set; }

    /// <summary>
    /// Gets or sets the SAML response signing certificate subject name.
    /// </summary>
    /// <value>
    /// The certificate subject.
    /// </value>
    public string CertificateSubject { get; set; }

    /// <summary>
    /// Gets or sets the default relay state.
    /// </summary>
    /// <value>
    /// The default relay state.
    /// </value>
    public string DefaultRelayState { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether this instance is disabled.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is disabled; otherwise, <c>false</c>.
    /// </value>
    public bool IsDisabled { get; set; }

    /// <summary>
    /// Gets or sets the want authentication signed.
    /// </summary>
    /// <value>
    /// The want authentication signed.
    /// </value>
    public bool? WantAuthenticationSigned { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to [sign SAML response].
    /// </summary>
    /// <value>
    /// <c>true</c> if [sign SAML response]; otherwise, <c>false</c>.
    /// </value>
    public bool? SignSamlResponse { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether to [sign assertion].
    /// </summary>
    /// <value>
    /// <c>true</c> if [sign assertion]; otherwise, <c>false</c>.
    /// </value>
    public bool? SignAssertion { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to [encrypt assertion].
    /// </summary>
    /// <value>
    /// <c>true</c> if [encrypt assertion]; otherwise, <c>false</c>.
    /// </value>
    public bool? EncryptAssertion { get; set; }

    /// <summary>
    /// Gets or sets the assertion consumer service URL.
    /// </summary>
    /// <value>
    /// The assertion consumer service URL.
    /// </value>
    public string AssertionConsumerServiceUrl { get; set; }

    /// <summary>
    /// Gets or sets the single logout service URL.
    /// </summary>
    /// <value>
    /// The single logout service URL.
    /// </value>
    public string SingleLogoutServiceUrl { get; set; }

    /// <summary>
    /// Gets or sets the entity identifier.
    /// </summary>
    /// <value>
    /// The entity identifier.
    /// </value>
    public string EntityIdentifier { get; set; }

    /// <summary>
    /// Gets or sets the account id.
    /// </summary>
    /// <value>
    /// The account id.
    /// </value>
    public int AccountId { get; set; }

    /// <summary>
    /// Gets or sets the audience.
    /// </summary>
    /// <value>
    /// The audience.
    /// </value>
    public string Audience { get; set; }

    /// <summary>
    /// Gets or sets the name identifier format.
    /// </summary>
    /// <value>
    /// The name identifier format.
    /// </value>
        public string NameIdFormat { get; set; }

    /// <summary>
    /// Gets or sets the saml service provider template id.
    /// </summary>
    /// <value>
    /// The saml service provider template id.
    /// </value>
    public int? SamlServiceProviderTemplateId { get; set; }

    /// <summary>
    /// Gets or sets the saml claims mapping.
    /// </summary>
    /// <value>
    /// The saml claims mapping.
    /// </value>
    public int SamlClaimsMappingId { get; set; }

    /// <summary>
    /// Gets or sets the attributes.
    /// </summary>
    /// <value>
    /// The attributes.
    /// </value>
    public List<SamlAttributeModel> Attributes { get; set; }

    /// <summary>
    /// Gets or sets the X509 certificate.
    /// </summary>
    /// <value>
    /// The X509 certificate.
    /// </value>
    public X509Certificate2 X509Certificate { get; set; }

    /// <summary>
    /// Gets or sets the recipient URL.
    /// </summary>
    /// <value>
    /// The recipient URL.
    /// </value>
    public string RecipientUrl { get; set; }

    /// <summary>
    /// Gets or sets the destination URL.
    /// </summary>
    /// <value>
    /// The destination URL.
    /// </value>
    public string DestinationUrl { get; set; }

    /// <summary>
    /// Gets or sets the signature method.
    /// </summary>
    /// <value>
    /// The signature method.
    /// </value>
    public string SignatureMethod { get; set; }

    /// <summary>
    /// Gets or sets the digest method.
    /// </summary>
    /// <value>
    /// The digest method.
    /// </value>
    public string DigestMethod { get; set; }

    /// <summary>
    /// Gets or sets the data encryption method.
    /// </summary>
    /// <value>
    /// The data encryption method.
    /// </value>
    public string DataEncryptionMethod { get; set; }

    /// <summary>
    /// Gets or sets the key encryption method.
    /// </summary>
    /// <value>
    /// The key encryption method.
    /// </value>
    public string KeyEncryptionMethod { get; set; }

    /// <summary>
    /// Gets or sets the authentication context class.
    /// </summary>
    /// <value>
    /// The authentication context class.
    /// </value>
        public string AuthenticationContextClass { get; set; }

    /// <summary>
    /// Gets or sets the hash identifier.
    /// </summary>
    /// <value>
    /// The hash identifier.
    /// </value>
    public string HashIdentifier { get; set; }

    /// <summary>
    /// Gets or sets the certificate used.
    /// </summary>
    /// <value>
    /// The certificate used.
    /// </value>
    public string CertificateUsed { get; set; }

    /// <summary>
    /// Gets or sets the IDP certificate PEM.
    /// </summary>
    /// <value>
    /// The IDP certificate PEM.
    /// </value>
    public string IdpCertificatePem { get; set; }

    /// <summary>
    /// Gets or sets the idp certificate password.
    /// </summary>
    /// <value>
    /// The idp certificate password.
    /// </value>
    public string IdpCertificatePassword { get; set; }

    /// <summary>
    /// Gets or sets the tags.
    /// </summary>
    /// <value>
    /// The tags.
    /// </value>
    public string Tags { get; set; }

    /// <summary>
    /// Gets or sets the sample party identifier.
    /// </summary>
    /// <value>
    /// The sample party identifier.
    /// </value>
    public int SamplePartyId { get; set; }

    /// <summary>
    /// Gets or sets the certificate configuration.
    /// </summary>
    /// <value>
    /// The certificate configuration.
    /// </value>
    public CertificateConfigurationModel CertificateConfiguration { get; set; }

    /// <summary>
    /// Gets or sets the account app access policy id.
    /// </summary>
    /// <value>
    /// The account app access policy id.
    /// </value>
    public int? AccountAppAccessPolicyId { get; set; }
    #endregion
}
}
