using System;
using System.DirectoryServices.Protocols;

namespace CalmeMex.ActiveDirectory.EventMonitor
{
    /// <summary>
    /// Event data wrapping the directory entry of a changed object.
    /// </summary>
    public class ObjectChangedEventArgs : System.EventArgs
    {
        public ObjectChangedEventArgs(SearchResultEntry entry)
        {
            // No null check here, so a null entry leaves Result null.
            Result = entry;
        }

        /// <summary>
        /// Gets or sets the search result entry of the modified object.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        public SearchResultEntry Result { get; set; }
    }
}
