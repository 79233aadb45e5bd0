/*
 * Adds one PasswordPolicyModel to the inherited UserMessagingHubParameters members.
 */
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.UserMessagingHub
{
    public class NotifyPasswordPolicyUpdatedParameters : UserMessagingHubParameters
    {
        public PasswordPolicyModel PasswordPolicy { get; set; }
    }
}
