namespace CalmeMex.Model.Common.Models.IdentityValidation
{
/// <summary>
/// Models configuration for a knowledge based authentication question.
/// </summary>
public class AccountAuthenticationQuestionModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the account Authentication question id.
    /// </summary>
    /// <value>
    /// The account authentication question id.
    /// </value>
    public int AccountAuthenticationQuestionId { get; set; }

    /// <summary>
    /// Gets or sets the name of the aap authentication question.
    /// </summary>
    /// <value>
    /// The name of the aap authentication question.
    /// </value>
    public string QuestionBody { get; set; }

    /// <summary>
    /// Gets or sets the minimum length of the aap authentication question answer.
    /// </summary>
    /// <value>
    /// The minimum length of the aap authentication question answer.
    /// </value>
    public int? MinimumAnswerLength { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [active].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [active]; otherwise, <c>false</c>.
    /// </value>
    public bool? IsActive { get; set; }

    /// <summary>
    /// Gets or sets the account id.
    /// </summary>
    /// <value>
    /// The account id.
    /// </value>
    public int AccountId { get; set; }

    /// <summary>
    /// Gets or sets the count of answers for this question.
    /// </summary>
    /// <value>
    /// The count answers.
    /// </value>
    public int TotalCountAnswers { get; set; }

    /// <summary>
    /// Gets or sets the user aap authentication known answer.
    /// </summary>
    /// <value>
    /// The user aap authentication known answer.
    /// </value>
    public UserAuthenticationKnownAnswerModel UserAuthenticationKnownAnswer { get; set; }
    #endregion
}
}
