/*
 * Carries a reset token, user id, salt and pass phrase hash.
 */
namespace CalmeMex.Model.Common.Models
{
    public class PassPhraseResetModel
    {
        public string ResetValidationToken { get; set; }
        public int SystemUserId { get; set; }
        public string Salt { get; set; }
        public string PassPhraseHash { get; set; }
    }
}
