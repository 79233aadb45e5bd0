namespace CalmeMex.Model.Common.Models
{
#region Using Directives



#endregion

/// <summary>
/// Models a user authentication session.
/// </summary>
public class UserAuthenticationSessionModel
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
    /// Gets or sets the service id.
    /// </summary>
    /// <value>
    /// The service id.
    /// </value>
    public int ServiceId { get; set; }

    /// <summary>
    /// Get or sets the identifier for the account session that can uniquely identify this session
    /// </summary>
    /// <value>
    /// The user authentication session identifier.
    /// </value>
    public int UserAuthenticationSessionId { get; set; }

    /// <summary>
    /// Gets or sets the status id.
    /// </summary>
    /// <value>
    /// The status id.
    /// </value>
    public int StatusId { get; set; }

    #endregion
}
}
