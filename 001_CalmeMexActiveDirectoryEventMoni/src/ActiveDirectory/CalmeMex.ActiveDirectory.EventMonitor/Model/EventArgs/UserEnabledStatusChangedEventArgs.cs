/*
 * Event data for an enabled-status change, identifying the user by both SID and Guid.
 */
using System;

namespace CalmeMex.ActiveDirectory.EventMonitor.Model.EventArgs
{
    public class UserEnabledStatusChangedEventArgs : System.EventArgs
    {
        public bool Enabled { get; set; }
        public string UserSid { get; set; }
        public Guid UserGuid { get; set; }
    }
}
