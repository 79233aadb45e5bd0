/*
 * Carries a system user id and validation code with fields for the unlock result, its message and
 * code expiry.
 */
namespace CalmeMex.Model.Common.Models
{
    public class LockoutUserModel
    {
        public int SystemUserId { get; set; }
        public string ValidationCode { get; set; }
        public bool UserUnlocked { get; set; }
        public string UnlockMessage { get; set; }
        public bool ValidationCodeExpired { get; set; }
    }
}
