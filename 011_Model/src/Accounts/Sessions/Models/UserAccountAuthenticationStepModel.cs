namespace CalmeMex.Model.Common.Models
{
#region Using Directives


#endregion

/// <summary>
/// Models an authentication step of a user for an account.
/// </summary>
public class UserAccountAuthenticationStepModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the step identifier.
    /// </summary>
    /// <value>The step identifier.</value>
    public int StepId { get; set; }

    /// <summary>
    /// Gets or sets the user authentication type identifier.
    /// </summary>
    /// <value>
    /// The user authentication type identifier.
    /// </value>
    public int UserAuthenticationTypeId { get; set; }

    /// <summary>
    /// Gets or sets the name of the step.
    /// </summary>
    /// <value>The name of the step.</value>
    public string StepName { get; set; }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>The description.</value>
    public string Description { get; set; }

    /// <summary>
    /// Gets or sets the order in which this authentication step should be chosen. You should
    /// start with the preferred step 
    /// </summary>
    /// <value>The order.</value>
    public int Order { get; set; }

    /// <summary>
    /// Gets or sets the salt.
    /// </summary>
    /// <value>The salt.</value>
    public string Salt { get; set; }

    /// <summary>
    /// Gets or sets the serialized data.
    /// </summary>
    /// <value>The serialized data.</value>
    public string SerializedData { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [new computer only].
    /// </summary>
    /// <value><c>true</c> if [new computer only]; otherwise, <c>false</c>.</value>
    public bool NewDeviceOnly { get; set; }

    /// <summary>
    /// Gets or sets the user secure authentication identifier.
    /// </summary>
    /// <value>The user secure authentication identifier.</value>
    public int UserSecureAuthenticationId { get; set; }

    /// <summary>
    /// Gets or sets the user authentication session identifier for the current session/login attempt.
    /// </summary>
    /// <value>
    /// The user authentication session identifier.
    /// </value>
    public int UserAuthenticationSessionId { get; set; }

    /// <summary>
    /// Gets or sets the service identifier for the service where the user is currently logging into
    /// </summary>
    /// <value>The service id.</value>
    public int ServiceId { get; set; }

    /// <summary>
    /// Gets or sets the grace period days.
    /// </summary>
    /// <value>
    /// The grace period days.
    /// </value>
    public int? GracePeriodDays { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [grace period available].
    /// </summary>
    /// <value>
    /// <c>true</c> if [grace period available]; otherwise, <c>false</c>.
    /// </value>
    public bool GracePeriodAvailable { get; set; }

    /// <summary>
    /// Gets or sets the use grace period.
    /// </summary>
    /// <value>
    /// The use grace period.
    /// </value>
    public bool UseGracePeriod { get; set; }

    /// <summary>
    /// Gets or sets the account authentication configuration serialized data.
    /// </summary>
    /// <value>
    /// The account authentication configuration serialized data.
    /// </value>
    public string AccountAuthenticationConfigurationSerializedData { get; set; }

    #endregion
}
}
