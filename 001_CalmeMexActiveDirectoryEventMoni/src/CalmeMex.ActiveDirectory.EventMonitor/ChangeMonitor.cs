#region using

using System;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Threading;
using CalmeMex.ActiveDirectory.EventMonitor.EventArgs;

#endregion


namespace CalmeMex.ActiveDirectory.EventMonitor
{
    /// <summary>
    /// Watches the subtree under a base DN through a persistent search and raises ObjectChanged for
    /// each entry the server reports. Each request lives 40 minutes but is replaced every 30, so a
    /// new one is in place before the old one times out.
    /// </summary>
    public class ChangeMonitor : IDisposable
    {
        // keep all outstanding persistent search async results in the this set, so we can cancel it
        private readonly HashSet<IAsyncResult> _liveSearchRequests = new HashSet<IAsyncResult>();

        private readonly LdapConnection _connection;
        // how long should we keep alive & waiting to get notified of changes
        private readonly TimeSpan _monitorRequestTimeToLive = TimeSpan.FromMinutes(40);

        // on what interval do we recreate the open live search request
        private readonly TimeSpan _monitorReconnectTimerSpan = TimeSpan.FromMinutes(30);

        // this is to ensure that only we are allowed to clear the open notification requests stored in _liveSearchRequests
        private readonly Object _CLEAR_REQUESTS_LOCK_OBJECT = new Object();

        /// <summary>
        /// Read only when a request is sent, so RegisterForNotifications must set these before the
        /// first request.
        /// </summary>
        private string _searchBaseDN;
        private SearchScope _searchScope;
        // handling the reconnection of the persistent search every x minutes
        private readonly Timer _reconnectTimer;
        // allows handlers to propagate ObjectChanged events
        public event EventHandler<ObjectChangedEventArgs> ObjectChanged;

        public ChangeMonitor(LdapConnection connection)
        {
            _connection = connection;

            // The one-argument Timer never fires until Change is called. The first call to
            // TimerCallback_ReEstablishConnection arms it, and that method sends the new request
            // before aborting the old ones, so monitoring has no gap.
            _reconnectTimer = new Timer((_) => { TimerCallback_ReEstablishConnection(); });
        }
        /// <summary>
        /// kills any open connection and establishs a live persistent search query.
        /// </summary>
        private void TimerCallback_ReEstablishConnection()
        {
            // make a search request that never ends and wait for notifications
            var result = SendMonitorSearchRequest();

            // if there was  a previos request terminate it.
            TerminateOpenMonitorRequests();

            // when its wanted to stop the notification the list of async search requests
            // tat is already open is terminated.
            _liveSearchRequests.Add(result);

            // starts taking changes again
            _reconnectTimer.Change(_monitorReconnectTimerSpan, _monitorReconnectTimerSpan);
        }

        /// <summary>
        /// Attempts to test that the current ldap connection setup is still alive
        /// </summary>
        public bool TestLdapConnection()
        {
            // Bind reports failure by throwing, and any exception counts as a dead connection.
            try
            {
                _connection.Bind();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// set up a permanent search if wanted, but register the bus implementation before this!
        /// </summary>
        /// <param name="baseDn">active directory base distinguished name</param>
        /// <param name="searchScope">The part of the dn tree we want to monitor changes for</param>
        public void RegisterForNotifications(string baseDn, SearchScope searchScope)
        {
            _searchBaseDN = baseDn;
            _searchScope = searchScope;

            // Runs the renewal once at once. It sends the first request, aborts any earlier ones
            // and starts the 30-minute timer. Calling this again replaces the running search with
            // one for the new base and scope.
            TimerCallback_ReEstablishConnection();
        }

        private IAsyncResult SendMonitorSearchRequest()
        {
            // This filter matches every object, so every change within the scope is reported.
            var searchRequest = new SearchRequest(
                _searchBaseDN,
                "(objectClass=*)",
                _searchScope
            );

            // attach a notification control so the server knows to use the persistent search control
            searchRequest.Controls.Add(new DirectoryNotificationControl());
            //semd search request
            return _connection.BeginSendRequest(
                searchRequest,
                _monitorRequestTimeToLive, //specification says set to max value of 2^31-1 miliseconds or TimeSpan.MaxValue
                PartialResultProcessing.ReturnPartialResultsAndNotifyCallback
                ,
                NotifyChange,
                searchRequest);
        }

        /// <summary>
        /// Called on the callback thread for each batch of partial results, so ObjectChanged
        /// handlers run on that thread too. A batch may hold no entries.
        /// </summary>
        public void NotifyChange(IAsyncResult result)
        {
            // ruin through the results returned, could be none in a timeout
            foreach (SearchResultEntry entry in _connection.GetPartialResults(result))
            {
                // tell the event bus to post it further on
                OnObjectChanged(new ObjectChangedEventArgs(entry));
            }
        }

        /// <summary>
        /// sends out a event basicly pahout.
        /// </summary>
        private void OnObjectChanged(ObjectChangedEventArgs args)
        {
            // Copied to a local so a handler removed after the null check cannot cause a
            // NullReferenceException.
            var handler = ObjectChanged;
            if (handler != null)
                handler(this, args);
        }

        public void Dispose()
        {
            // The timer is stopped first so no renewal sends a new request after the abort.
            _reconnectTimer.Dispose();

            TerminateOpenMonitorRequests();

            // The connection passed to the constructor is disposed here, so this class owns it.
            _connection.Dispose();

        }
        /// <summary>
        /// tells the persistent search to stop taking notifications by aborting any existing async requests
        /// </summary>
        public void StopListeningToActiveDirectory()
        {
            TerminateOpenMonitorRequests();

            // -1 disarms the timer. RegisterForNotifications arms it again.
            _reconnectTimer.Change(-1, -1);
        }
        /// <summary>
        /// This one tells any existing persistent search to stop sending results
        /// thus propagating the abandon op up to the caller as a change filter.
        /// </summary>
        private void TerminateOpenMonitorRequests()
        {
            lock (_CLEAR_REQUESTS_LOCK_OBJECT)
            {
                foreach (var abortIt in _liveSearchRequests)
                {
                    try
                    {
                        // Abort throws ArgumentException for a result that was already aborted.
                        // Catching it lets the remaining requests still be aborted.
                        _connection.Abort(abortIt);
                    }
                    catch (ArgumentException)
                    {
                        // this can happen so just ignore it
                        //'The specified IAsyncResult object is invalid, possibly because of an earlier call to the Abort method. '
                    }
                }
                // Emptied so that only a request added after this point counts as live.
                _liveSearchRequests.Clear();
            }
        }
    }
}
