#region Using Directives

#endregion

namespace CalmeMex.Model.Common.Models
{
    /// <summary>
    /// Models a workgroup.
    /// </summary>
    public class WorkgroupModel
    {
        /// <summary>
        /// Gets or sets the workgroup identifier.
        /// </summary>
        /// <value>The workgroup identifier.</value>
        public int? WorkgroupId { get; set; }

        /// <summary>
        /// Gets or sets the parent party identifier.
        /// </summary>
        /// <value>The parent party identifier.</value>
        public int? ParentPartyId { get; set; }

        /// <summary>
        /// Gets or sets the permissions.
        /// </summary>
        /// <value>The permissions.</value>
        public int? Permissions { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the account id.
        /// </summary>
        /// <value>The account id.</value>
        public int AccountId { get; set; }

        /// <summary>
        /// Gets or sets the party id.
        /// </summary>
        /// <value>The party id.</value>
        public int PartyId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is ok.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is ok; otherwise, <c>false</c>.
        /// </value>
        public bool Ok { get; set; }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string ErrorMessage { get; set; }

        #region Private and Public keys

        /// <summary>
        /// Gets or sets the private key for this organisation. NEVER STORED
        /// IN PLAIN TEXT ON THE SERVER.
        /// </summary>
        /// <value>The private key of the account.</value>
        public string RsaPrivate { get; set; }

        /// <summary>
        /// Gets or sets the public key for this organisation.
        /// </summary>
        /// <value>The public key of the account.</value>
        public string RsaPublic { get; set; }

        /// <summary>
        /// Gets or sets the external Guid.
        /// </summary>
        /// <value>The external Guid.</value>
        public string ExternalGUID { get; set; }

        #endregion

        /// <summary>
        /// Gets or sets the type of the party.
        /// </summary>
        /// <value>The type of the party.</value>
        public int PartyTypeId { get; set; }
    }
}
