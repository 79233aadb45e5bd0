/*
 * Holds the connection, credential and paged query settings for one directory domain, along with
 * its import log, and inherits the common request parameters. The constructor starts with an empty
 * query and an empty log, plus fixed defaults for paging, port, SSL and status.
 * GenerateDemoLogEntries replaces the log with randomly generated entries.
 */
namespace CalmeMex.Model.Common.Models
{
    using System.Collections.Generic;
    using System.Linq;
    using CalmeMex.Model.Common.V2Api;

    public class ActiveDirectoryDomainModel : RequestMessageBaseParameters
    {
        public ActiveDirectoryDomainModel()
        {
            LogEntries = new List<ActiveDirectoryLogEntry>();
            Query = "";
            QueryPageSize = 1000;
            QueryPageTimeLimitSeconds = 5;
            Port = 636;
            UseSSL = true;
            DirectoryStatusId = 100;
        }

        public int DirectorySyncTypeId { get; set; }
        public string Server { get; set; }
        public int Port { get; set; }
        public string Domain { get; set; }
        public string BaseDn { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool UseSSL { get; set; }
        public bool FastBind { get; set; }
        public bool Active { get; set; }
        public List<ActiveDirectoryLogEntry> LogEntries { get; private set; }
        public string Query { get; set; }
        public int QueryPageSize { get; set; }
        public int QueryPageTimeLimitSeconds { get; set; }
        public bool IsAdam { get; set; }
        public int AccountDirectoryId { get; set; }
        public int DirectoryStatusId { get; set; }
        public string AgentHostnameIp { get; set; }

        /// <summary>
        /// Builds one entry per day, starting logEntriesToCreate days before now and stepping
        /// forward one day each time. A count of zero or less leaves the log empty. For a count of
        /// 3, entries are queued at now minus 3, 2 and 1 days.
        /// </summary>
        public void GenerateDemoLogEntries(int logEntriesToCreate)
        {
            var rand = new System.Random();

            var entries = new List<ActiveDirectoryLogEntry>();
            var endDate = System.DateTime.Now;
            var startDate = endDate.AddDays(logEntriesToCreate * -1); ;

            for (var i = 0; i < logEntriesToCreate; i++)
            {
                var currentLogDate = startDate.AddDays(i);
                var entry = new ActiveDirectoryLogEntry
                {
                    Queued = currentLogDate, 
                    Started = currentLogDate.AddMinutes(2)
                };
                // The upper bound of Random.Next is exclusive, so each run lasts 1 to 3 minutes
                // and each count falls between 0 and 9.
                entry.Finished = entry.Started.AddMinutes(rand.Next(1, 4));

                entry.UsersAdded = rand.Next(0, 10);
                entry.UsersDeleted = rand.Next(0, 10);
                entry.UsersDisabled = rand.Next(0, 10);
                entry.UsersImported = rand.Next(0, 10);
                entry.UsersModified = rand.Next(0, 10);
                entry.UsersReenabled = rand.Next(0, 10);
                entry.AdQuery = "";

                entries.Add(entry);
            }

            // Assigning a new sorted list discards any earlier entries, and the entry with the
            // latest queued date comes first.
            LogEntries = entries.OrderByDescending(x => x.Queued).ToList();
        }


    }
}
