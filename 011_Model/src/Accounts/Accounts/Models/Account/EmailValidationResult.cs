namespace CalmeMex.Model.Common.Models
{
#region


#endregion

/// <summary>
/// Models the result of validating an email validation code.
/// </summary>
public class EmailValidationResult
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets a value indicating whether this instance is validated.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is validated; otherwise, <c>false</c>.
    /// </value>
    public bool IsValidated { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [key set].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [key set]; otherwise, <c>false</c>.
    /// </value>
    public bool KeyphraseSet { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="EmailValidationResult"/> is expired.
    /// </summary>
    /// <value>
    ///   <c>true</c> if expired; otherwise, <c>false</c>.
    /// </value>
    public bool Expired { get; set; }


    /// <summary>
    /// Gets or sets the validation error.
    /// </summary>
    /// <value>
    /// The validation error.
    /// </value>
    public string ValidationError { get; set; }

    /// <summary>
    /// Gets or sets the system user id.
    /// </summary>
    /// <value>
    /// The system user id.
    /// </value>
    public int SystemUserId { get; set; }

    /// <summary>
    /// Gets or sets the validation code type id.
    /// </summary>
    /// <value>
    /// The validation code type id.
    /// </value>
    public int ValidationCodeTypeId { get; set; }
    #endregion
}
}
