namespace CalmeMex.Model.Common.Models
{
#region Using Directives



#endregion

/// <summary>
/// Models a user of an account.
/// </summary>
public class AccountUserModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the type of the party.
    /// </summary>
    /// <value>The type of the party.</value>
    public string PartyType { get; set; }

    /// <summary>
    /// Gets or sets the name of the party.
    /// </summary>
    /// <value>The name of the party.</value>
    public string PartyName { get; set; }

    /// <summary>
    /// Gets or sets the type of the role.
    /// </summary>
    /// <value>The type of the role.</value>
    public string AccountRoleType { get; set; }

    /// <summary>
    /// Gets or sets the name of the user.
    /// </summary>
    /// <value>The name of the user.</value>
    public string UserName { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is active.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is active; otherwise, <c>false</c>.
    /// </value>
    public bool IsActive { get; set; }

    /// <summary>
    /// Gets or sets the party id.
    /// </summary>
    /// <value>
    /// The party id.
    /// </value>
    public int PartyId { get; set; }

    /// <summary>
    /// Gets or sets the email authorised.
    /// </summary>
    /// <value>
    /// The email authorised.
    /// </value>
    public bool? EmailAuthorised { get; set; }

    #endregion
}
}
