using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;

namespace CalmeMex.ActiveDirectory.EventMonitor.Model
{
    /// <summary>
    /// A directory user as the monitor keeps it
    /// </summary>
    public class User : ActiveDirectoryObjectModel
    {
        public User()
        {
            Workgroups = new HashSet<Workgroup>();
        }

        public int UserId { get; set; }

        public string UPN { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string UserName { get; set; }

        public string Email { get; set; }

        public bool Enabled { get; set; }

        public string HexGuid { get; set; }

        public string BaseDn { get; set; }

        /// <summary>
        /// The event reports changed attributes of a user already known
        /// </summary>
        [NotMapped]
        public bool ModifyOnly { get; set; }

        [XmlIgnore]
        public virtual HashSet<Workgroup> Workgroups { get; set; }
    }
}
