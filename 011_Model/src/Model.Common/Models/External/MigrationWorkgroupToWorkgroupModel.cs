/*
 * Links an optional old workgroup id and name to a party and a group model within a migration
 * record keyed by MigrationToBusinessAccountId.
 */
using CalmeMex.Model.Common.Models.Workgroup;

namespace CalmeMex.Model.Common.Models
{
    public class MigrationWorkgroupToWorkgroupModel
    {
        public int MigrationWorkgroupToWorkgroupId { get; set; }
        public int MigrationToBusinessAccountId { get; set; }
        public int PartyId { get; set; }
        public int? OldWorkgroupId { get; set; }
        public string OldWorkgroupName { get; set; }

        public GroupModel Group { get; set; }
    }
}
