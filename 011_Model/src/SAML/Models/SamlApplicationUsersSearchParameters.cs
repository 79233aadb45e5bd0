namespace CalmeMex.Model.Common.Models.SAML
{
#region Using Directives

using CalmeMex.Model.Common.V2Api;

#endregion

/// <summary>
/// Parameters to search for SAML application users.
/// </summary>
public class SamlApplicationUsersSearchParameters : SearchRequestBaseParameters
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the SAML account service provider identifier the users belong to.
    /// </summary>
    /// <value>
    /// The SAML account service provider identifier.
    /// </value>
    public int SamlAccountServiceProviderId { get; set; }

    /// <summary>
    /// Gets or sets the start of the users name to reduce the amount of results .
    /// </summary>
    /// <value>
    /// The start of users name.
    /// </value>
    public string StartOfUsername { get; set; }
    #endregion
}
}
