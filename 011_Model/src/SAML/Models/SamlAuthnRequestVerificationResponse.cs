namespace CalmeMex.Model.Common.Models.SAML
{
/// <summary>
/// Models the response from a SAML authentication request verification.
/// </summary>
public class SamlAuthnRequestVerificationResponse
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the SAML account service provider identifier.
    /// </summary>
    /// <value>
    /// The SAML account service provider identifier.
    /// </value>
    public int SamlAccountServiceProviderId { get; set; }

    /// <summary>
    /// Gets or sets the authentication request identifier this response relates to.
    /// </summary>
    /// <value>
    /// The authentication request identifier this response relates to.
    /// </value>
    public string InResponseTo { get; set; }
    #endregion
}
}
