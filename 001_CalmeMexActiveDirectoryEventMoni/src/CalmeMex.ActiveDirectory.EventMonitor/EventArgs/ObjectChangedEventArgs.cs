/*
 * Event arguments that hand one LDAP SearchResultEntry to handlers through the settable Result
 * property.
 */
using System.DirectoryServices.Protocols;

namespace CalmeMex.ActiveDirectory.EventMonitor.EventArgs
{
    public class ObjectChangedEventArgs : System.EventArgs
    {
        public ObjectChangedEventArgs(SearchResultEntry entry)
        {
            Result = entry;
        }

        public SearchResultEntry Result { get; set; }
    }
}
