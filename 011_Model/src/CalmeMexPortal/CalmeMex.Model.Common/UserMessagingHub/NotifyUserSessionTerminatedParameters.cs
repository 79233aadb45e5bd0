/*
 * Lists the users whose sessions ended and the reason. The list starts empty, so callers can add
 * identifiers straight away.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.UserMessagingHub
{
    public class NotifyUserSessionTerminatedParameters
    {
        public string Reason { get; set; }
        public List<string> SystemUserIdentifiers { get; set; }

        public NotifyUserSessionTerminatedParameters()
        {
            SystemUserIdentifiers = new List<string>();
        }
    }
}
