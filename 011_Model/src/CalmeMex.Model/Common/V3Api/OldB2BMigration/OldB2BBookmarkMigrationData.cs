/*
 * Holds bookmarks with an admin-encrypted AES key; TotalBookmarksCount is stored apart from the
 * list, so it can differ from Bookmarks.Count.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.V3Api.OldB2BMigration
{
    public class OldB2BBookmarkMigrationData
    {
        public string AdminEncryptedAesKey { get; set; }
        public List<OldB2BBookmarkModel> Bookmarks { get; set; }

        public int TotalBookmarksCount { get; set; }
    }
}
