using System.Collections.Generic;

namespace CalmeMex.Model.Common.V2Api.ADDTO
{
    public class WorkgroupMembershipChangedServerDTO
    {
        public WorkgroupMembershipChangedServerDTO()
        {
            this.AddedUserGuids = new List<string>();
            this.RemovedUserGuids = new List<string>();
            this.AddedWorkgroupGuids = new List<string>();
            this.RemovedWorkgroupGuids = new List<string>();
        }
        public List<string> AddedUserGuids { get; }

        public List<string> RemovedUserGuids { get; set; }

        public List<string> AddedWorkgroupGuids { get; }

        public List<string> RemovedWorkgroupGuids { get; }

        //
        // Group identifier (optional)
        // Assigned by ADD TO. Used to track response between requests and responses.
        public string WorkgroupGuid { get; set; }

        //
        // Process removed users (optional, defaults to false)
        // This will discover which users have been removed since it was last rendered
        // and process them, removing them from the group
        public bool RemoveUnlistedUsers { get; set; }
    }
}
