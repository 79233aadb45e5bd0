namespace CalmeMex.Model.Common.Models
{
/// <summary>
/// Models the information required to map to with permissions.
/// </summary>
public class PartyPermissionMap
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the party identifier.
    /// </summary>
    /// <value>
    /// The party identifier.
    /// </value>
    public int PartyId { get; set; }

    /// <summary>
    /// Gets or sets the permissions.
    /// </summary>
    /// <value>
    /// The permissions.
    /// </value>
    public int Permissions { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is admin.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is admin; otherwise, <c>false</c>.
    /// </value>
    public bool IsAdmin { get; set; }
    #endregion
}
}
