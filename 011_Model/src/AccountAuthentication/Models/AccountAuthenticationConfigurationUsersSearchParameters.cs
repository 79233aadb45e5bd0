namespace CalmeMex.Model.Common.Models.AccountAuthentication
{
    using CalmeMex.Model.Common.V2Api;

    /// <summary>
    /// Parameters to search for Account Authentication Configuration users.
    /// </summary>
    public class AccountAuthenticationConfigurationUsersSearchParameters : SearchRequestBaseParameters
    {
        #region Instance Properties

        /// <summary>
        /// Gets or sets the account authentication configuration id to which workgroups belong to.
        /// </summary>
        /// <value>
        /// The account authentication configuration id.
        /// </value>
        public int AccountAuthenticationConfigurationId { get; set; }

        /// <summary>
        /// Gets or sets the start of the user's username to reduce the amount of results.
        /// </summary>
        /// <value>
        /// The start of the user's username.
        /// </value>
        public string StartOfUsername { get; set; }

        #endregion
    }
}
