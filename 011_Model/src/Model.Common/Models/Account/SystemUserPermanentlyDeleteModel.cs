/*
 * Identifies the system user, account and party that a permanent deletion targets.
 */
namespace CalmeMex.Model.Common.Models
{
    public class SystemUserPermanentlyDeleteModel
    {
        public int SystemUserId { get; set; }
        public int AccountId { get; set; }
        public int PartyId { get; set; }
    }
}
