namespace CalmeMex.Model.Common.Models.AccountAuthentication
{
    using System.Collections.Generic;

    /// <summary>
    /// Models the manage workgroups on account authentication configuration request.
    /// </summary>
    public class ManageAccountAuthenticationConfigurationWorkgroupsModel
    {
        #region Instance Properties

        /// <summary>
        /// Gets or sets the workgroups to add.
        /// </summary>
        /// <value>
        /// The workgroups to add.
        /// </value>
        public List<AccountAuthenticationConfigurationWorkgroupModel> WorkgroupsToAdd { get; set; }

        /// <summary>
        /// Gets or sets the workgroups to remove.
        /// </summary>
        /// <value>
        /// The workgroups to remove.
        /// </value>
        public List<AccountAuthenticationConfigurationWorkgroupModel> WorkgroupsToRemove { get; set; }

        /// <summary>
        /// Gets or sets the workgroups to update.
        /// </summary>
        /// <value>
        /// The workgroups to update.
        /// </value>
        public List<AccountAuthenticationConfigurationWorkgroupModel> WorkgroupsToUpdate { get; set; }

        /// <summary>
        /// Gets or sets the account authentication configuration id to which workgroups belong to.
        /// </summary>
        /// <value>
        /// The account authentication configuration id.
        /// </value>
        public int AccountAuthenticationConfigurationId { get; set; }

        #endregion
    }
}
