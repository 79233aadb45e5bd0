using CalmeMex.ActiveDirectory.Interfaces;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;

namespace CalmeMex.ActiveDirectory
{
    /// <summary>
    /// A wrapper around System.DirectoryServices.DirectoryEntry.
    /// </summary>
    public class DirectoryEntryWrapper : IDirectoryEntry
    {
        // The DirectoryEntry that will be wrapped inside this instance
        public readonly DirectoryEntry entry = null;

        /// <summary>
        /// Constructor - sets the inner DirectoryEntry instance
        /// </summary>
        /// <param name="Entry">The entry.</param>
        public DirectoryEntryWrapper(DirectoryEntry Entry)
        {
            this.entry = Entry;
            this.Properties = Entry.Properties;
        }

        public void Close()
        {
            this.entry.Close();
        }

        public void Dispose()
        {
            if (this.entry != null)
                this.entry.Dispose();
        }

        public IDictionary Properties { get; set; }

    }
}
