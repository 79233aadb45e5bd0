/*
 * Links an old bookmark id and a business-to-account migration id to an encrypted data set
 * instance.
 */
namespace CalmeMex.Model.Common.Models
{
    public class MigrationImportedBookmarkModel
    {
        public int MigrationImportedBookmarkId { get; set; }
        public int OldBookmarkId { get; set; }
        public int MigrationBusinessToAccountId { get; set; }
        public DataSetInstance3Model EncryptedDataSetInstance { get; set; }
    }
}
