/*
 * Pairs a username with its numeric party and system user ids.
 */
namespace CalmeMex.Model.Common.Models.AutoComplete
{
    public class AutoCompleteUserModel
    {
        public string Username { get; set; }
        public int PartyId { get; set; }
        public int SystemUserId { get; set; }
    }
}
