namespace CalmeMex.Model.Common.Models.AccountAuthentication
{
#region using directives

using System;

#endregion

/// <summary>
/// Models the authentication configuration of an account for a service.
/// </summary>
public class AccountAuthenticationConfigurationModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the account authentication configuration ID.
    /// </summary>
    public int AccountAuthenticationConfigurationID { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [QA is case sensitive].
    /// </summary>
    public bool? QAIsCaseSensitive { get; set; }

    /// <summary>
    /// Gets or sets the presentation order.
    /// </summary>
    public int? PresentationOrder { get; set; }

    /// <summary>
    /// Gets or sets the start date.
    /// </summary>
    public DateTime StartDate { get; set; }

    /// <summary>
    /// Gets or sets the end date.
    /// </summary>
    public DateTime? EndDate { get; set; }

    /// <summary>
    /// Gets or sets the account ID.
    /// </summary>
    public int AccountId { get; set; }

    /// <summary>
    /// Gets or sets the service ID.
    /// </summary>
    public int ServiceId { get; set; }

    /// <summary>
    /// Gets or sets the user authentication type ID.
    /// </summary>
    public int UserAuthenticationTypeId { get; set; }

    /// <summary>
    /// Gets or sets the grace period days.
    /// </summary>
    public int? GracePeriodDays { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [new device only].
    /// </summary>
    public bool NewDeviceOnly { get; set; }

    /// <summary>
    /// Gets or sets the login error maximum failed attempts.
    /// </summary>
    public int? LoginErrorMaxFailedAttempts { get; set; }

    /// <summary>
    /// Gets or sets the login error period in minutes.
    /// </summary>
    public int? LoginErrorPeriodMins { get; set; }
    
    /// <summary>
    /// Gets or sets the login error action.
    /// </summary>
    public int LoginErrorActionId { get; set; }

    /// <summary>
    /// Gets or sets the QA number correct to pass.
    /// </summary>
    public int? QANumberCorrectToPass { get; set; }

    /// <summary>
    /// Gets or sets the QA number questions to prefill.
    /// </summary>
    public int? QANumberQuestionsToPrefill { get; set; }

    /// <summary>
    /// Gets or sets the QA number questions to answer.
    /// </summary>
    public int? QANumberQuestionsToAnswer { get; set; }

    /// <summary>
    /// Gets or sets the lockout period in minutes.
    /// </summary>
    public int LockoutPeriodMins { get; set; }

    /// <summary>
    /// Gets or sets the serialized data.
    /// </summary>
    public string SerializedData { get; set; }

    /// <summary>
    /// Gets or sets the name of the user authentication type.
    /// </summary>
    public string UserAuthenticationTypeName { get; set; }

    /// <summary>
    /// Gets or sets the description of the user authentication type.
    /// </summary>
    public string UserAuthenticationTypeDescription { get; set; }

    #endregion
}
}
