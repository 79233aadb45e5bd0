/*
 * Collects migration mapping records: user-to-user links, imported bookmarks and
 * workgroup-to-workgroup links, each as a list that is not initialised here.
 */
using CalmeMex.Model.Common.Models;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.V3Api.OldB2BMigration
{
    public class OldB2BMigrationModel
    {
        public List<MigrationUserToUserModel> MigrationUserToUsers { get; set; }
        public List<MigrationImportedBookmarkModel> MigrationImportedBookmarks { get; set; }
        public List<MigrationWorkgroupToWorkgroupModel> OldB2BWorkgroups { get; set; }
    }
}
