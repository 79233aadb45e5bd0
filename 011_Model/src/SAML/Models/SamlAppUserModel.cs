namespace CalmeMex.Model.Common.Models.SAML
{
using System.Collections.Generic;

/// <summary>
/// Models a user accessing an application using saml
/// </summary>
public class SamlAppUserModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the saml app user id.
    /// </summary>
    /// <value>
    /// The saml app user id.
    /// </value>
    public int SamlAppUserId { get; set; }

    /// <summary>
    /// Gets or sets the party id.
    /// </summary>
    /// <value>
    /// The party id.
    /// </value>
    public int PartyId { get; set; }

    /// <summary>
    /// Gets or sets the saml service provider id this user is mapped to.
    /// </summary>
    /// <value>
    /// The saml account service provider id.
    /// </value>
    public int SamlAccountServiceProviderId { get; set; }

    /// <summary>
    /// Gets or sets the service identifier for this application provider.
    /// </summary>
    /// <value>
    /// The service identifier.
    /// </value>
    public string ServiceIdentifier { get; set; }

    /// <summary>
    /// Gets or sets the username.
    /// </summary>
    /// <value>
    /// The username.
    /// </value>
    public string Username { get; set; }

    /// <summary>
    /// Gets or sets the saml attributes.
    /// </summary>
    /// <value>
    /// The saml attributes.
    /// </value>
    public List<SamlAttributeModel> SamlAttributes { get; set; }

    /// <summary>
    /// Gets or sets the account app access policy.
    /// </summary>
    /// <value>
    /// The account app access policy.
    /// </value>
     public AccountAppAccessPolicyModel AccountAppAccessPolicy { get; set; }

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
