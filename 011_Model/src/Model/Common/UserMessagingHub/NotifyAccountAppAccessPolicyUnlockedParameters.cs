/*
 * Adds an integer account app access policy id to the inherited UserMessagingHubParameters
 * members.
 */
namespace CalmeMex.Model.Common.UserMessagingHub
{
    public class NotifyAccountAppAccessPolicyUnlockedParameters : UserMessagingHubParameters
    {
        public int AccountAppAccessPolicyId { get; set; }
    }
}
