#region Using Directives

using System.Collections.Generic;

#endregion

namespace CalmeMex.Model.Common.Models.Workgroup
{
    /// <summary>
    /// Models a Group in the overall hierarchy
    /// </summary>
    public class GroupModel
    {
        /// <summary>
        /// Gets or sets the parent party id.
        /// </summary>
        /// <value>
        /// The parent party id.
        /// </value>
        public int? ParentPartyId { get; set; }

        /// <summary>
        /// Gets or sets the permissions.
        /// </summary>
        /// <value>
        /// The permissions.
        /// </value>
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
        /// <value>
        /// The account id.
        /// </value>
        public int AccountId { get; set; }

        /// <summary>
        /// Gets or sets the party id.
        /// </summary>
        /// <value>
        /// The party id.
        /// </value>
        public int PartyId { get; set; }

        /// <summary>
        /// Gets or sets the private RSA key.
        /// </summary>
        /// <value>
        /// The private RSA key.
        /// </value>
        public string PrivateRsaKey { get; set; }

        /// <summary>
        /// Gets or sets the public RSA key.
        /// </summary>
        /// <value>
        /// The public RSA key.
        /// </value>
        public string PublicRsaKey { get; set; }

        /// <summary>
        /// Gets or sets the external GUID.
        /// </summary>
        /// <value>
        /// The external GUID.
        /// </value>
        public string ExternalGUID { get; set; }

        /// <summary>
        /// Gets or sets the type of the party.
        /// </summary>
        /// <value>
        /// The type of the party.
        /// </value>
        public int PartyTypeId { get; set; }

        /// <summary>
        /// Gets or sets the account directory id.
        /// </summary>
        /// <value>
        /// The account directory id.
        /// </value>
        public int? AccountDirectoryId { get; set; }

        /// <summary>
        /// Gets or sets the account directory domain.
        /// </summary>
        /// <value>
        /// The account directory domain.
        /// </value>
        public string AccountDirectoryDomain { get; set; }

        /// <summary>
        /// Gets or sets the workgroup key.
        /// </summary>
        /// <value>
        /// The workgroup key.
        /// </value>
        public DataSetInstance3Model PartyKey { get; set; }

        /// <summary>
        /// Gets or sets the external identifier.
        /// </summary>
        /// <value>
        /// The external identifier.
        /// </value>
        public string ExternalIdentifier { get; set; }

        /// <summary>
        /// Gets or sets system workgroup type id.
        /// </summary>
        /// <value>
        /// The system workgroup type id..
        /// </value>
        public int SystemWorkgroupTypeId { get; set; }

        /// <summary>
        /// Gets or sets the grouped data set instances.
        /// </summary>
        /// <value>
        /// The grouped data set instances.
        /// </value>
        public Dictionary<int, List<DataSetInstance3Model>> GroupedDataSetInstances { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is decrypted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is decrypted; otherwise, <c>false</c>.
        /// </value>
        public bool IsDecrypted { get; set; }
    }
}
