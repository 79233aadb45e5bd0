namespace CalmeMex.Model.Common.Models.AccountAuthentication
{
    using System.Collections.Generic;
    using CalmeMex.Model.Common.V2Api;

    /// <summary>
    /// Models a search users for Account Authentication Configuration return object.
    /// </summary>
    public class AccountAuthenticationConfigurationUsersSearchResponse : SearchResultsResponse
    {
        #region Instance Properties

        /// <summary>
        /// Gets or sets the users.
        /// </summary>
        /// <value>
        /// The users.
        /// </value>
        public List<AccountAuthenticationConfigurationUserModel> Users { get; set; }

        #endregion
    }
}
