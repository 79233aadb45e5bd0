namespace CalmeMex.Model.Common.Models.SAML
{
using CalmeMex.Crypto;

/// <summary>
/// Models the saml data about this CalmeMex installation
/// </summary>
public class SamlGlobalModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the issuer id URL.
    /// </summary>
    /// <value>
    /// The issuer id URL.
    /// </value>
    public string IssuerIdUrl { get; set; }

    /// <summary>
    /// Gets or sets the login URL.
    /// </summary>
    /// <value>
    /// The login URL.
    /// </value>
    public string LoginUrl { get; set; }
    
    /// <summary>
    /// Gets or sets the single sign on service URL.
    /// </summary>
    /// <value>
    /// The single sign on service URL.
    /// </value>
    public string SingleSignOnServiceUrl { get; set; }

    /// <summary>
    /// Gets or sets the Url to the service which logs out of SAML sessions.
    /// </summary>
    /// <value>
    /// The logout URL.
    /// </value>
    public string LogoutUrl { get; set; }

    /// <summary>
    /// Gets or sets the idp metadata.
    /// </summary>
    /// <value>
    /// The IDP metadata.
    /// </value>
    public string IdpMetadata { get; set; }

    /// <summary>
    /// Gets or sets the saml service provider URL.
    /// </summary>
    /// <value>
    /// The CalmeMex SP URL.
    /// </value>
    public string CalmeMexSpUrl { get; set; }
    
    /// <summary>
    /// Gets or sets the saml cert PFX.
    /// </summary>
    /// <value>
    /// The saml cert PFX.
    /// </value>
    public string CalmeMexSamlCertificatePem { get; set; }

    /// <summary>
    /// Gets or sets the saml cert PFX password.
    /// </summary>
    /// <value>
    /// The saml cert PFX password.
    /// </value>
    public string CalmeMexSamlCertificatePassword { get; set; }

    /// <summary>
    /// Gets the my login saml certificate handler.
    /// </summary>
    /// <value>
    /// The my login saml certificate handler.
    /// </value>
    [Newtonsoft.Json.JsonIgnore]
    public X509CertificateHandler CalmeMexSamlCertificateHandler
    {
        get
        {
            return new X509CertificateHandler(this.CalmeMexSamlCertificatePem, this.CalmeMexSamlCertificatePassword);
        }
    }

    /// <summary>
    /// Gets or sets the CalmeMex saml cert PFX.
    /// </summary>
    /// <value>CalmeMex saml cert PFX.</value>
    public string CalmeMexSaml256CertificatePem { get; set; }

    /// <summary>
    /// Gets or sets the CalmeMex saml cert PFX password.
    /// </summary>
    /// <value>CalmeMex saml cert PFX password.</value>
    public string CalmeMexSaml256CertificatePassword { get; set; }
    #endregion
}
}
