namespace CalmeMex.Model.Common.Models
{
#region Using Directives



#endregion

/// <summary>
/// Models the data held in PartyRole and related Types
/// </summary>
public class PartyRoleModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the party Role id.
    /// </summary>
    /// <value>The party Role id.</value>
    public int PartyRoleId { get; set; }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string ToPartyName { get; set; }

    /// <summary>
    /// Gets or sets the associateWithid.
    /// </summary>
    /// <value>The associateWithid.</value>
    public int ToPartyId { get; set; }

    /// <summary>
    /// Gets or sets the associateWithid.
    /// </summary>
    /// <value>The associateWithid.</value>
    public int FromPartyId { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is direct.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is direct; otherwise, <c>false</c>.
    /// </value>
    public bool IsDirect { get; set; }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string FromPartyName { get; set; }

    /// <summary>
    /// Gets or sets the type id.
    /// </summary>
    /// <value>The type id.</value>
    public int PartyRoleTypeId { get; set; }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>The description.</value>
    public string PartyRoleTypeDescription { get; set; }

    /// <summary>
    /// Gets or sets the Permissions.
    /// </summary>
    /// <value>The Permissions.</value>
    public int Permissions { get; set; }

    /// <summary>
    /// Gets or sets the from external identifier.
    /// </summary>
    /// <value>The from external identifier; this is the External GUID in the database, even though it has been renamed in API methods because we don't want to refer to External GUID in the API.</value>
    public string FromExternalIdentifier { get; set; }

    /// <summary>
    /// Gets or sets the associate-with party's external identifier.
    /// </summary>
    /// <value>The associate-with party's external identifier; this is the External GUID in the database, even though it has been renamed in API methods because we don't want to refer to External GUID in the API.</value>
    public string ToExternalIdentifier { get; set; }
    #endregion
}
}
