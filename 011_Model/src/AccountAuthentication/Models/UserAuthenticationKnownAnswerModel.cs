namespace CalmeMex.Model.Common.Models.IdentityValidation
{
/// <summary>
/// Models a users answer to a question.
/// </summary>
public class UserAuthenticationKnownAnswerModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the user aap authentication known answer id.
    /// </summary>
    /// <value>
    /// The account user authentication known answer identifier.
    /// </value>
    public int UserAuthenticationKnownAnswerId { get; set; }

    /// <summary>
    /// Gets or sets the user secure authentication id.
    /// </summary>
    /// <value>
    /// The user secure authentication id.
    /// </value>
    public int UserSecureAuthenticationId { get; set; }

    /// <summary>
    /// Gets or sets the aap authentication question id.
    /// </summary>
    /// <value>
    /// The account authentication question id.
    /// </value>
    public int AccountAuthenticationQuestionId { get; set; }

    /// <summary>
    /// Gets or sets the party id.
    /// </summary>
    /// <value>
    /// The party id.
    /// </value>
    public int PartyId { get; set; }

    /// <summary>
    /// Gets or sets the known answer hash cs.
    /// </summary>
    /// <value>
    /// The known answer hash cs.
    /// </value>
    public string KnownAnswerHashCS { get; set; }

    /// <summary>
    /// Gets or sets the known answer hash ci.
    /// </summary>
    /// <value>
    /// The known answer hash ci.
    /// </value>
    public string KnownAnswerHashCI { get; set; }

    /// <summary>
    /// Gets or sets the account id.
    /// </summary>
    /// <value>
    /// The account id.
    /// </value>
    public int AccountId { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is allowed.
    /// </summary>
    /// <value>
    ///   <c>true</c> if allowed; otherwise, <c>false</c>.
    /// </value>
    public bool Allowed { get; set; }
    #endregion
}
}
