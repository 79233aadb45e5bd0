namespace CalmeMex.Model.Common.Models
{
#region Using Directives

using System;

#endregion

/// <summary>
/// Models a user session.
/// </summary>
public class UserSessionModel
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
    /// Gets or sets the session key.
    /// </summary>
    /// <value>
    /// The session key.
    /// </value>
    public string SessionKey { get; set; }

    /// <summary>
    /// Gets or sets the user session id.
    /// </summary>
    /// <value>
    /// The user session id.
    /// </value>
    public int UserSessionId { get; set; }

    /// <summary>
    /// Gets or sets the IP address.
    /// </summary>
    /// <value>
    /// The IP address.
    /// </value>
    public string IPAddress { get; set; }

    /// <summary>
    /// Gets or sets the expires on.
    /// </summary>
    /// <value>
    /// The expires on.
    /// </value>
    public DateTime ExpiresOn { get; set; }

    /// <summary>
    /// Gets or sets the unique credential serial.
    /// </summary>
    /// <value>
    /// The credential serial.
    /// </value>
    public string SystemUserIdentifier { get; set; }
    #endregion
}
}
