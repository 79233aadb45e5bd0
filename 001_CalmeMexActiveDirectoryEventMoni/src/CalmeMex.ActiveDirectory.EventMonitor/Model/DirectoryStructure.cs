using System.Collections.Generic;

namespace CalmeMex.ActiveDirectory.EventMonitor.Model
{
    /// <summary>
    /// What a full scan of the directory found
    /// </summary>
    public class DirectoryStructure
    {
        public DirectoryStructure()
        {
            OrganizationalUnits = new HashSet<OrganizationalUnit>();
            Workgroups = new HashSet<Workgroup>();
            Users = new HashSet<User>();
        }

        public HashSet<OrganizationalUnit> OrganizationalUnits { get; set; }

        public HashSet<Workgroup> Workgroups { get; set; }

        public HashSet<User> Users { get; set; }
    }
}
