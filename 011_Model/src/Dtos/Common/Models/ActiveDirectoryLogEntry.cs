/*
 * Holds the timing and per-outcome user counts of one directory import run, plus the query text it
 * used.
 */
using System;

namespace CalmeMex.Model.Common.Models
{
    public class ActiveDirectoryLogEntry
    {
        /// <summary>
        /// In generated demo entries, Queued comes before Started, which comes before Finished.
        /// </summary>
        public DateTime Queued { get; set; }
        public DateTime Started { get; set; }
        public DateTime Finished { get; set; }
        public int UsersImported { get; set; }
        public int UsersAdded { get; set; }
        public int UsersDisabled { get; set; }
        public int UsersReenabled { get; set; }
        public int UsersDeleted { get; set; }
        public int UsersModified { get; set; }
        public string AdQuery { get; set; }
    }
}
