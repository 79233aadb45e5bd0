namespace CalmeMex.Model.Common.Models.SAML
{
using CalmeMex.Model.Common.V3Api.Authentication;

/// <summary>
/// Models data need to prepare a SAML response message
/// </summary>
public class SamlResponseDataModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the Saml configuration details identified from the unencrypted part
    /// of the request with a hashidentifier or from the people actually logged onto stored
    /// when authentication the user.
    /// </summary>
    /// <value>
    /// The configuration.
    /// </value>
    public SamlAccountServiceProviderModel Configuration { get; set; }

    /// <summary>
    /// Gets or sets the saml account service provider hash identifier.
    /// </summary>
    /// <value>
    /// The saml account service provider hash identifier.
    /// </value>
    public string SamlAccountServiceProviderHashIdentifier { get; set; }

    /// <summary>
    /// Gets or sets the subject.
    /// </summary>
    /// <value>
    /// The subject.
    /// </value>
    public string Subject { get; set; }

    /// <summary>
    /// Gets or sets the saml app user id.
    /// </summary>
    /// <value>
    /// The saml app user id.
    /// </value>
    public int SamlAppUserId { get; set; }

    /// <summary>
    /// Gets or sets the system user identifier.
    /// </summary>
    /// <value>
    /// The system user identifier.
    /// </value>
    public string SystemUserIdentifier { get; set; }

    /// <summary>
    /// Gets or sets the in response identifiers.
    /// </summary>
    /// <value>
    /// The in response identifiers.
    /// </value>
    public string InResponseTo { get; set; }

    /// <summary>
    /// Gets or sets the saml response XML string.
    /// </summary>
    /// <value>
    /// The saml response XML string.
    /// </value>
    public string SamlResponseXmlString { get; set; }

    /// <summary>
    /// Gets or sets the account application access policy unlock session.
    /// </summary>
    /// <value>
    /// The account application access policy unlock session.
    /// </value>
    public UserAuthentication3Model AccountAppAccessPolicyUnlockAuthenticationSession { get; set; }

    /// <summary>
    /// Gets or sets the IP address.
    /// </summary>
    /// <value>
    /// The IP address.
    /// </value>
    public string IpAddress { get; set; }

    /// <summary>
    /// Gets or sets the CalmeMex domain.
    /// </summary>
    /// <value>
    /// The CalmeMex domain.
    /// </value>
    public string CalmeMexDomain { get; set; }
    #endregion
}
}
