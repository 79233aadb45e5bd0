namespace CalmeMex.Model.Common.Models.AccountAuthentication
{
    using CalmeMex.Model.Common.V2Api;

    /// <summary>
    /// Parameters to search for account authentication configuration workgroups.
    /// </summary>
    public class AccountAuthenticationConfigurationWorkgroupsSearchParameters : SearchRequestBaseParameters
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
        /// Gets or sets the start of the user's workgroup name to reduce the amount of results.
        /// </summary>
        /// <value>
        /// The start of workgroup name.
        /// </value>
        public string StartOfName { get; set; }

        #endregion
    }
}
