namespace CalmeMex.Model.Common.Models
{
#region Using Directives



#endregion

/// <summary>
/// Models the current password strength that can hold and number of items
/// </summary>
public class PasswordStrengthModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the very strong.
    /// </summary>
    /// <value>The very strong.</value>
    public int VeryStrong { get; set; }

    /// <summary>
    /// Gets or sets the strong.
    /// </summary>
    /// <value>The strong.</value>
    public int Strong { get; set; }

    /// <summary>
    /// Gets or sets the medium.
    /// </summary>
    /// <value>The medium.</value>
    public int Medium { get; set; }

    /// <summary>
    /// Gets or sets the weak.
    /// </summary>
    /// <value>The weak.</value>
    public int Weak { get; set; }

    /// <summary>
    /// Gets or sets the very weak.
    /// </summary>
    /// <value>The very weak.</value>
    public int VeryWeak { get; set; }

    /// <summary>
    /// Gets or sets the no password.
    /// </summary>
    /// <value>The no password.</value>
    public int NoPassword { get; set; }

    #endregion
}
}
