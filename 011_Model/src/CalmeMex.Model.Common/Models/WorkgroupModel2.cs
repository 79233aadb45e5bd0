/*
 * Describes a workgroup party with folder, sharing and system permission values as plain ints, a
 * name, an RSA key pair and an auto-launch flag.
 */
using CalmeMex.Crypto.Models;

namespace CalmeMex.Model.Common.Models
{
    public class WorkgroupModel2
    {
        public int WorkgroupPartyId { get; set; }
        public int FolderPermissions { get; set; }
        public int SharingPermissions { get; set; }
        public int SystemPermissions { get; set; }
        public string Name { get; set; }
        public string RsaPrivate { get; set; }

        public string RsaPublic { get; set; }

        public bool AutoLaunchDesktopApps { get; set; }
    }
}
