// ReSharper disable InconsistentNaming
namespace CalmeMex.Model.Common.V3Api.OldB2BMigration
{
    public class OldB2BUserMigrationModel
    {
        public int user_id { get; set; }
        public string permissions { get; set; }
        public string email { get; set; }
        /// <summary>
        /// PartyId and MigrationUserToUserId are nullable, so a missing value is null rather than
        /// 0.
        /// </summary>
        public int? PartyId { get; set; }
        public int? MigrationUserToUserId { get; set; }
        public string Username { get; set; }
        public bool ImportUser { get; set; }
        public bool removed { get; set; }
        public bool suspended { get; set; }
    }
}
