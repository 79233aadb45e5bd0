namespace CalmeMex.Model.Common.Models
{
using CalmeMex.Model.Common.ModelBaseClasses;

/// <summary>
/// Models the data required to process authentication of an account
/// </summary>
public class UserAccountRequestModel : RequestParameterBaseModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the new account role type id.
    /// </summary>
    /// <value>
    /// The new account role type id.
    /// </value>
    public int NewAccountRoleTypeId { get; set; }

    #endregion
}
}
