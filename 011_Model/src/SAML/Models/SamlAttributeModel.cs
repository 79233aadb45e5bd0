namespace CalmeMex.Model.Common.Models.SAML
{
using System.Collections.Generic;

/// <summary>
/// Models a SAML attribute
/// </summary>
public class SamlAttributeModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the saml configuration id.
    /// </summary>
    /// <value>
    /// The saml configuration id.
    /// </value>
    public int SamlAccountServiceProviderId { get; set; }

    /// <summary>
    /// Gets or sets the saml mapping id for this attribute.
    /// </summary>
    /// <value>
    /// The saml mapping id.
    /// </value>
    public int? SamlClaimsMappingId { get; set; }

    /// <summary>
    /// Gets or sets the saml application app user id.
    /// </summary>
    /// <value>
    /// The saml app user id.
    /// </value>
    public int? SamlAppUserId { get; set; }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <value>
    /// The value.
    /// </value>
    public string Value { get; set; }

    /// <summary>
    /// Gets or sets the compiled values.
    /// </summary>
    /// <value>
    /// The compiled values.
    /// </value>
    public List<string> CompiledValues { get; set; }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the default value.
    /// </summary>
    /// <value>
    /// The default value.
    /// </value>
    public string DefaultValue { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is disabled.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is disabled; otherwise, <c>false</c>.
    /// </value>
    public bool IsDisabled { get; set; }

    /// <summary>
    /// Gets or sets the saml attribute identifier.
    /// </summary>
    /// <value>
    /// The saml attribute identifier.
    /// </value>
    public int SamlAttributeId { get; set; }
    #endregion
}
}
