/*
 * Names the admin user for a bookmark import and how many bookmarks go in each batch.
 */
namespace CalmeMex.Model.Common.V3Api.OldB2BMigration
{
    public class OldB2BBookmarkImportParameters
    {
        public string AdminUsername { get; set; }
        public int BookmarkMigrationBatchSize { get; set; }
    }
}
