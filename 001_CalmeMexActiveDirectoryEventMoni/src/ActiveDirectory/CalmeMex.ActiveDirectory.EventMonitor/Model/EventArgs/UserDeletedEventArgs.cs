/*
 * Event data holding the deleted user, passed in through the constructor and settable afterwards.
 */
using System;

namespace CalmeMex.ActiveDirectory.EventMonitor.Model.EventArgs
{
    public class UserDeletedEventArgs : System.EventArgs
    {
        public UserDeletedEventArgs(User userThatWasDeleted)
        {
            UserThatWasDeleted = userThatWasDeleted;
        }
        public User UserThatWasDeleted { get; set; }
    }
}
