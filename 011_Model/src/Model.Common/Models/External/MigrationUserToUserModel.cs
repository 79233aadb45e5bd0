/*
 * Maps an old user id and username within a business-to-account migration to a party, with an
 * import flag and a system user status id.
 */
namespace CalmeMex.Model.Common.Models
{
    public class MigrationUserToUserModel
    {
        public int MigrationUserToUserId { get; set; }
        public int MigrationBusinessToAccountId { get; set; }
        public int OldUserId { get; set; }
        public string OldUsername { get; set; }
        public int PartyId { get; set; }
        public bool ImportUser { get; set; }
        public int SystemUserStatusId { get; set; }
    }
}
