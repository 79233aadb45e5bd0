namespace CalmeMex.Model.Common.Models.SAML
{
/// <summary>
/// Models saml mapping
/// </summary>
public class SamlClaimsMappingModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the SAML claims mapping identifier.
    /// </summary>
    /// <value>
    /// The saml claims mapping id.
    /// </value>
    public int SamlClaimsMappingId { get; set; }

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
    /// Gets or sets the mapping expression.
    /// </summary>
    /// <value>
    /// The mapping expression.
    /// </value>
    public string MappingExpression { get; set; }
    #endregion
}
}
