namespace CalmeMex.Model.Common.Models.AccountAuthentication
{
    /// <summary>
    /// Models a user associated with an account authentication configuration.
    /// </summary>
    public class AccountAuthenticationConfigurationUserModel
    {
        #region Instance Properties

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>
        /// The username.
        /// </value>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the system user identifier.
        /// </summary>
        /// <value>
        /// The system user identifier.
        /// </value>
        public int SystemUserId { get; set; }

        /// <summary>
        /// Gets or sets the user secure authentication.
        /// </summary>
        /// <value>
        /// The user secure authentication.
        /// </value>
        public UserSecureAuthenticationModel UserSecureAuthentication { get; set; }

        #endregion
    }
}
