/*
 * Adds one DataSetInstanceRoleModel to the inherited UserMessagingHubParameters members.
 */
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.UserMessagingHub
{
    public class NotifyDataSetInstanceRoleUpdatedParameters : UserMessagingHubParameters
    {
        public DataSetInstanceRoleModel DataSetInstanceRole { get; set; }
    }
}
