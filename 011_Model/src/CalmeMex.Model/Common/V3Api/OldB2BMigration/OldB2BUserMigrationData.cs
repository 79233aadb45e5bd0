using CalmeMex.Model.Common.Models;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.V3Api.OldB2BMigration
{
    /// <summary>
    /// Class containing migration data for old b2b user and workgroups.
    /// </summary>
    public class OldB2BUserMigrationData
    {
        /// <summary>
        /// The collection of users which are currently in the v2 platform.
        /// </summary>
        public List<OldB2BUserMigrationModel> OldB2BUsers { get; set; }

        /// <summary>
        /// The collection of users which are currently in the v3 platform.
        /// </summary>
        public List<Person3Model> NewB2BUsers { get; set; }

        /// <summary>
        /// The collection of workgroups which are in the v2 platform
        /// </summary>
        public List<OldB2BWorkgroupMigrationModel> OldB2BWorkgroups { get; set; }
    }
}
