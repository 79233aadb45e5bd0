namespace CalmeMex.Model.Common.Models
{
#region Using Directives


#endregion

/// <summary>
/// Models an account role user can have
/// </summary>
public class LightPartyRoleModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the account role type id.
    /// </summary>
    /// <value>
    /// The account role type id.
    /// </value>
    public int AccountRoleTypeId { get; set; }

    /// <summary>
    /// Gets or sets the account role type.
    /// </summary>
    /// <value>
    /// The account role type.
    /// </value>
    public string RoleName { get; set; }
    #endregion
}
}
