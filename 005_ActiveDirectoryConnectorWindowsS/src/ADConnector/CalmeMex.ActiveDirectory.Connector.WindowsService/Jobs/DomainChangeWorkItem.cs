using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Threading;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.ActiveDirectory.Dto;
using CalmeMex.Logging;
using SearchScope = System.DirectoryServices.Protocols.SearchScope;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Jobs
{
    /// <summary>
    /// The domain monitor (EnableDomainMonitor): asks the domain controller for change notifications on each filtered tree, as 001's
    /// ChangeMonitor does (a notification search re-sent every 30 minutes), and puts each changed OU, security group or user,
    /// or each deleted object, into a batch of its own for BatchQueueProcessor to upload
    /// </summary>
    public class DomainChangeWorkItem : IDisposable
    {
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        // how long a notification search lives, and how often it is sent again
        private readonly TimeSpan _monitorRequestTimeToLive = TimeSpan.FromMinutes(40);
        private readonly TimeSpan _monitorReconnectTimerSpan = TimeSpan.FromMinutes(30);

        private readonly ManualResetEventSlim _stop = new ManualResetEventSlim(false);
        private LdapConnection _connection;

        /// <summary>
        /// The listener's loop, on its own thread until StopListening
        /// </summary>
        public void StartListening()
        {
            _logger.Trace("Domain listener started");
            var adcSettings = ServiceContext.Current.AdcSettings;
            using (_connection = new LdapConnection(new LdapDirectoryIdentifier(adcSettings.DomainServerHostnameIp)))
            {
                do
                {
                    var liveSearchRequests = adcSettings.FilterQueryDns.Select(SendMonitorSearchRequest).ToList();
                    _stop.Wait(_monitorReconnectTimerSpan);
                    foreach (var request in liveSearchRequests)
                    {
                        try
                        {
                            _connection.Abort(request);
                        }
                        catch (ArgumentException)
                        {
                            // the request had already ended
                        }
                    }
                }
                while (!_stop.IsSet);
            }
            _logger.Trace("Domain listener stopped");
        }

        public void StopListening()
        {
            _stop.Set();
        }

        private IAsyncResult SendMonitorSearchRequest(string baseDn)
        {
            var searchRequest = new SearchRequest(baseDn, "(objectClass=*)", SearchScope.Subtree);
            searchRequest.Controls.Add(new DirectoryNotificationControl());
            return _connection.BeginSendRequest(searchRequest, _monitorRequestTimeToLive,
                PartialResultProcessing.ReturnPartialResultsAndNotifyCallback, NotifyChange, searchRequest);
        }

        private void NotifyChange(IAsyncResult result)
        {
            try
            {
                foreach (SearchResultEntry entry in _connection.GetPartialResults(result))
                {
                    var changed = ChangedObject(entry);
                    if (changed == null)
                        continue;

                    _logger.Trace($"Domain change: {changed.GetType().Name} {changed.DistinguishedName} Deleted {changed.IsDeleted}");
                    lock (ServiceContext.Current.Batch)
                    {
                        ServiceContext.Current.Batch.MergeWithCurrentBatch(changed);
                        ServiceContext.Current.Batch.FlushCurrentBatch();
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Error handling a domain change notification");
            }
        }

        private static AdObjectDto ChangedObject(SearchResultEntry entry)
        {
            var attributes = entry.Attributes.Values.Cast<DirectoryAttribute>().ToDictionary(a => a.Name, StringComparer.OrdinalIgnoreCase);
            if (attributes.TryGetValue("isDeleted", out var isDeleted) && string.Equals(isDeleted[0] as string, "TRUE", StringComparison.OrdinalIgnoreCase))
            {
                return new AdDeletedObjectDto
                {
                    DistinguishedName = entry.DistinguishedName,
                    Guid = attributes.TryGetValue("objectGUID", out var guid) && guid[0] is byte[] bytes ? new Guid(bytes).ToString() : null,
                    IsDeleted = true
                };
            }

            using (var directoryEntry = new DirectoryEntry("LDAP://" + entry.DistinguishedName))
            {
                return AdObjectDtoFactory.CreateFrom(directoryEntry, _logger);
            }
        }

        public void Dispose()
        {
            StopListening();
        }
    }
}
