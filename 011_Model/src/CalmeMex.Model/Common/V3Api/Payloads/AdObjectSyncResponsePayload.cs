/*
 * Reports the outcome of a directory object sync as four lists of system user ids: added, deleted,
 * enabled and suspended.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.V3Api.Payloads
{
    public class AdObjectSyncResponsePayload
    {
        /// <summary>
        /// The setters are private and the constructor fills each list, so callers outside the
        /// class can add to the lists but cannot replace them with null.
        /// </summary>
        public List<int> AddedSystemUsers { get; private set; }
        public List<int> DeletedSystemUsers { get; private set; }
        public List<int> EnabledSystemUsers { get; private set; }
        public List<int> SuspendedSystemUsers { get; private set; }

        public AdObjectSyncResponsePayload()
        {
            this.AddedSystemUsers = new List<int>();
            this.DeletedSystemUsers = new List<int>();
            this.EnabledSystemUsers = new List<int>();
            this.SuspendedSystemUsers = new List<int>();
        }
    }
}
