/*
 * Links one user, given by username and party id, to an account setting profile through
 * AccountSettingProfileId.
 */
namespace CalmeMex.Model.Common.Models
{
    public class AccountSettingProfileUserModel
    {
        public int AccountSettingProfileUserId { get; set; }
        public int AccountSettingProfileId { get; set; }
        public string Username { get; set; }
        public int PartyId { get; set; }
    }
}
