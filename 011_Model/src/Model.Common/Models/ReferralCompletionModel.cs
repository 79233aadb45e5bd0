/*
 * Pairs a token with the id of the referred system user.
 */
namespace CalmeMex.Model.Common.Models
{
    public class ReferralCompletionModel
    {
        public string Token { get; set; }
        public int ReferredSystemUserId { get; set; }
    }
}
