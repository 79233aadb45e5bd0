namespace CalmeMex.Model.Common.Models
{
#region Using Directives



#endregion

/// <summary>
/// Models a request to validate an email validation code.
/// </summary>
public class EmailValidationRequestModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the authentication user id.
    /// </summary>
    /// <value>
    /// The authentication user id.
    /// </value>
    public int SystemUserId { get; set; }

    /// <summary>
    /// Gets or sets the authentication code.
    /// </summary>
    /// <value>
    /// The authentication code.
    /// </value>
    public string ValidationCode { get; set; }

    /// <summary>
    /// Gets or sets the service id that issued the validation.
    /// </summary>
    /// <value>
    /// The service id.
    /// </value>
    public int ServiceId { get; set; }

    #endregion
}
}
