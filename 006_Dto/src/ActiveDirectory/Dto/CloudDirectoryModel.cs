/*
 * Holds one cloud directory's settings for an account as plain settable properties, with ids, a
 * query filter, status and flags, and no behavior.
 */
namespace CalmeMex.ActiveDirectory.Dto
{
    public class CloudDirectoryModel
    {
        public int AccountId { get; set; }
        public int CloudDirectoryId { get; set; }
        public string ExternalIdentifier { get; set; }
        public string QueryFilter { get; set; }
        public bool Active { get; set; }
        public int DirectoryStatusId { get; set; }
        public bool UploadUserAttributeChanges { get; set; }
        public string AccountWhitelabelName { get; set; }
    }
}
