namespace CalmeMex.Model.Common.Models
{
#region Using Directives



#endregion

/// <summary>
/// Models a communication sent to a party.
/// </summary>
public class PartyCommunicationModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the account id.
    /// </summary>
    /// <value>The account id.</value>
    public int AccountId { get; set; }

    /// <summary>
    /// Gets or sets the party id.
    /// </summary>
    /// <value>The party id.</value>
    public int PartyId { get; set; }

    /// <summary>
    /// Gets or sets the contact message type id.
    /// </summary>
    /// <value>The contact message type id.</value>
    public int ContactMessageTypeId { get; set; }

    /// <summary>
    /// Gets or sets the type of the contact mechanism.
    /// </summary>
    /// <value>The type of the contact mechanism.</value>
    public int ContactMechanismTypeid { get; set; }

    /// <summary>
    /// Gets or sets the service id.
    /// </summary>
    /// <value>The service id.</value>
    public int ServiceId { get; set; }

    /// <summary>
    /// Gets or sets the party contact mechanism id.
    /// </summary>
    /// <value>The party contact mechanism id.</value>
    public int PartyContactMechanismId { get; set; }

    /// <summary>
    /// Gets or sets the mail merge object that holds data used by razor template to populate
    /// placeholders with data dynamically.
    /// </summary>
    /// <value>
    /// The mail merge object.
    /// </value>
    public object MailMergeObject { get; set; }

    #endregion
}
}
