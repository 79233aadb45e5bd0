namespace CalmeMex.Model.Common.Models.SAML
{
/// <summary>
/// Models a SAML authentication request verification request.
/// </summary>
public class SamlAuthnRequestVerificationRequest
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the SAML authentication request XML.
    /// </summary>
    /// <value>
    /// The SAML authentication request XML.
    /// </value>
    public string SamlAuthnRequestXml { get; set; }

    /// <summary>
    /// Gets or sets the hash identifier to locate configuration details.
    /// </summary>
    /// <value>
    /// The hash identifier.
    /// </value>
    public string HashIdentifier { get; set; }
    #endregion
}
}
