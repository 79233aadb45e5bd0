/*
 * Holds a system user identifier, a reason string and an admin-initiated flag; unlike most
 * siblings it has no UserMessagingHubParameters base.
 */
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.UserMessagingHub
{
    public class ForceUserLogoffSloParameters
    {
        public string SystemUserIdentifier { get; set; }
        public string Reason { get; set; }
        public bool isAdminInitiated { get; set; }
    }
}
