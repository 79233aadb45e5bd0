/*
 * Workgroup is a Party subtype holding three integer permission fields, a bookmark auto-launch
 * flag and a required SystemWorkgroupType. It owns portal dataset options, SAML connectors,
 * second-factor settings and migration links.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.DB
{
    public class Workgroup : Party
    {
        /// <summary>
        /// All four collections start as empty HashSets so callers can add to them at once.
        /// SystemWorkgroupType is a single reference, so it stays null until it is set or loaded.
        /// </summary>
        public Workgroup()
        {
            this.PortalDataSetOptions = new HashSet<PortalDataSetOption>();
            this.WorkgroupConnectors = new HashSet<WorkgroupConnector>();
            this.WorkgroupSecondFactors = new HashSet<WorkgroupSecondFactor>();
            this.MigrationWorkgroupToWorkgroups = new HashSet<MigrationWorkgroupToWorkgroup>();
        }

        /// <summary>
        /// The permissions are stored as raw ints; this class gives their values no meaning.
        /// </summary>
        public int FolderPermissions { get; set; }
        public int SharingPermissions { get; set; }
        public int SystemPermissions { get; set; }
        public bool AutoLaunchBookmarks { get; set; }
        public int SystemWorkgroupTypeId { get; set; }

        public virtual ICollection<PortalDataSetOption> PortalDataSetOptions { get; set; }
        public virtual ICollection<WorkgroupConnector> WorkgroupConnectors { get; set; }
        public virtual ICollection<WorkgroupSecondFactor> WorkgroupSecondFactors { get; set; }
        public virtual ICollection<MigrationWorkgroupToWorkgroup> MigrationWorkgroupToWorkgroups { get; set; }
        public virtual SystemWorkgroupType SystemWorkgroupType { get; set; }
    }
}
