namespace CalmeMex.Model.Common.Models.SAML
{
using CalmeMex.Model.Common.V2Api;

/// <summary>
/// Parameters to search for SAML application workgroups.
/// </summary>
public class SamlApplicationWorkgroupsSearchParameters : SearchRequestBaseParameters
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the SAML account service provider identifier the workgroups belong to.
    /// </summary>
    /// <value>
    /// The SAML account service provider identifier.
    /// </value>
    public int SamlAccountServiceProviderId { get; set; }

    /// <summary>
    /// Gets or sets the start of the workgroup name to reduce the amount of results .
    /// </summary>
    /// <value>
    /// The start of workgroup name.
    /// </value>
    public string StartOfName { get; set; }
    #endregion
}
}
