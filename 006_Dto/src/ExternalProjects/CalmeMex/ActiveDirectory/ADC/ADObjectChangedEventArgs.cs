/*
 * Event data that carries the LDAP search entry for a changed directory object, held in a settable
 * Result.
 */
using System;
using System.DirectoryServices.Protocols;

namespace CalmeMex.ActiveDirectory.ADC
{
    public class ObjectChangedEventArgs : EventArgs
    {
        public ObjectChangedEventArgs(SearchResultEntry entry)
        {
            Result = entry;
        }

        public SearchResultEntry Result { get; set; }
    }
}
