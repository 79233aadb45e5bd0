using System;

namespace CalmeMex.Model.Common.Models.Auditing
{
    /// <summary>
    /// What one maintenance of an AD (or Entra) connector's local bookmark cache did, posted to /api/v3/AdcSeeding/CreateBookmarkCacheAudit:
    /// either the counts of a completed update, or a message saying why the cache was reset or could not be maintained
    /// </summary>
    public class AdcBookmarkCacheAudit
    {
        /// <summary>
        /// A completed update that started then
        /// </summary>
        public AdcBookmarkCacheAudit(DateTime started)
        {
            Started = started;
            Successful = true;
        }

        /// <summary>
        /// A maintenance that started then and ended as the message says
        /// </summary>
        public AdcBookmarkCacheAudit(string message, bool successful, DateTime started)
        {
            Message = message;
            Successful = successful;
            Started = started;
        }

        public DateTime Started { get; set; }
        public bool Successful { get; set; }
        public string Message { get; set; }
        public TimeSpan Duration { get; set; }
        public bool FirstFill { get; set; }
        public uint ChangedParties { get; set; }
        public uint DeletedParties { get; set; }
        public uint ChangedSystemUsers { get; set; }
        public uint DeletedSystemUsers { get; set; }
        public uint ChangedDataSetInstances { get; set; }
        public uint DeletedDataSetInstances { get; set; }
        public uint ChangedDataSetInstanceRoles { get; set; }
        public uint DeletedDataSetInstanceRoles { get; set; }
    }
}
