namespace CalmeMex.Model.Common.Models.IdentityValidation
{
using System.Collections.Generic;

/// <summary>
/// Models authentication settings for AAP and MyUser level authentication.
/// </summary>
public class IdentityValidationModel : AdminAccountAuthenticationConfigurationModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the aap authentication questions.
    /// </summary>
    /// <value>
    /// The aap authentication questions.
    /// </value>
    public List<AccountAuthenticationQuestionModel> AccountAuthenticationQuestions { get; set; }

    #endregion
}
}
