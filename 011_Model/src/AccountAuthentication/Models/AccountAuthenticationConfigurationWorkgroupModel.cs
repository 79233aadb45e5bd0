namespace CalmeMex.Model.Common.Models.AccountAuthentication
{
    /// <summary>
    /// Models a workgroup associated with an account authentication configuration.
    /// </summary>
    public class AccountAuthenticationConfigurationWorkgroupModel
    {
        #region Instance Properties

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the party identifier.
        /// </summary>
        /// <value>
        /// The party identifier.
        /// </value>
        public int PartyId { get; set; }

        /// <summary>
        /// Gets or sets the workgroup second factor.
        /// </summary>
        /// <value>
        /// The second factor.
        /// </value>
        public WorkgroupSecondFactorModel WorkgroupSecondFactor { get; set; }

        #endregion
    }
}
