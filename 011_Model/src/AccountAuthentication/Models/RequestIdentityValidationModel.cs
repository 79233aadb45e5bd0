namespace CalmeMex.Model.Common.Models.IdentityValidation
{
/// <summary>
/// Models a request to validate identity on a users behalf.  This can apply to party for quorum investing
/// or user for Intelligent Login 
/// </summary>
public class RequestIdentityValidationModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the account id invoking this method.
    /// </summary>
    /// <value>
    /// The account id.
    /// </value>
    public int AccountId { get; set; } 

    /// <summary>
    /// Gets or sets the party id being authenticating against.
    /// </summary>
    /// <value>
    /// The party ids.
    /// </value>
    public int? PartyId { get; set; }

    /// <summary>
    /// Gets or sets the system user id.
    /// </summary>
    /// <value>
    /// The system user id.
    /// </value>
    public int? SystemUserId { get; set; }
    #endregion
}
}
