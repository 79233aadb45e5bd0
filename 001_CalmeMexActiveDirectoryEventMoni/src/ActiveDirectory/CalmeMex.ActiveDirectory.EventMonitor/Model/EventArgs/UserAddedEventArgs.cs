/*
 * Event data holding the user that was added, set by the constructor.
 */
namespace CalmeMex.ActiveDirectory.EventMonitor.Model.EventArgs
{
    public class UserAddedEventArgs : System.EventArgs
    {
        public UserAddedEventArgs(User newUser)
        {
            NewUser = newUser;
        }
        public User NewUser { get; set; }
    }
}
