/*
 * Turns SignalR hub messages into .NET events and adds a local timer that raises OnTheMinute once
 * per minute, aligned to the clock. SetProxy binds handlers on a connection and keeps each
 * registration in _hubSubscriptions, so a later SetProxy or Dispose can remove them. Resume and
 * Pause start and stop the timer through _cts, guarded by _lock. Dispose stops the timer and
 * unregisters the handlers but leaves the HubConnection itself open.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using CalmeMex.Model.Common.UserMessagingHub;

namespace CalmeMex.BookmarksList.Events
{
    public class HubProxyUpdateEvents : IUpdateEvents, IDisposable
    {
        /// <summary>
        /// When true, the hub's unlock notification is still received but
        /// AccountAppAccessPolicyUnlocked is not raised.
        /// </summary>
        private readonly bool _ignoreUnlock;
        /// <summary>
        /// Non-null exactly while the minute timer is running; Resume uses null as its "not
        /// started" test.
        /// </summary>
        private CancellationTokenSource _cts;
        private readonly object _lock = new object();

        /// <summary>
        /// Disposing an entry returned by HubConnection.On removes that handler from the
        /// connection.
        /// </summary>
        private readonly List<IDisposable> _hubSubscriptions = new List<IDisposable>();
        /// <summary>
        /// Not bound to any hub method; raised only through
        /// RaiseDataSetInstanceUpdatedOrRoleAddedEvent.
        /// </summary>
        public event EventHandler<DataSetInstanceEventArgs> DataSetInstanceUpdatedOrRoleAdded;
        public event EventHandler AttemptDataSetInstanceRoleInitialisation;
        public event EventHandler<NotifyObjectEventArgs> ObjDataSetInstanceUpdatedOrRoleAdded;
        public event EventHandler<DataSetInstanceEventArgs> DataSetInstanceDeleted;
        public event EventHandler<DataSetInstanceEventArgs> DataSetInstanceRoleAwaitingRsaDecryption;
        public event EventHandler<DataSetInstanceSharedEventArgs> DataSetInstanceRoleUpdated;
        public event EventHandler<DataSetInstanceRoleEventArgs> DataSetInstanceRoleRemoved;
        public event EventHandler<DataSetInstanceTemplateEventArgs> DataSetInstanceTemplateAdded;
        public event EventHandler<DataSetInstanceTemplateEventArgs> DataSetInstanceTemplateDeleted;
        public event EventHandler<AccountAppAccessPolicyEventArgs> AccountAppAccessPolicyUnlocked;
        public event EventHandler<SamlApplicationEventArgs> SamlApplicationAdded;
        public event EventHandler<NotifyObjectEventArgs> ObjSamlApplicationAdded;
        public event EventHandler<SamlApplicationEventArgs> SamlApplicationRemoved;

        public event EventHandler OnTheMinute;

        public void Dispose()
        {
            Pause();
            foreach (IDisposable disposable in _hubSubscriptions)
            {
                disposable.Dispose();
            }
            _hubSubscriptions.Clear();
        }

        public HubConnection Proxy { get; private set; }

        public void Pause()
        {
            lock (_lock)
            {
                // Cancelling stops the running loop; clearing the field afterwards lets a later
                // Resume start a fresh timer.
                _cts?.Cancel();
                _cts?.Dispose();
                _cts = null;
            }
        }

        public void Resume()
        {
            lock (_lock)
            {
                // Already running: a second call must not start a second loop, which would raise
                // OnTheMinute twice each minute.
                if (_cts != null)
                    return;

                _cts = new CancellationTokenSource();
                // Copied to a local so the loop keeps watching this run's token even after Pause
                // sets _cts to null.
                CancellationToken token = _cts.Token;

                // One event per minute for time-sensitive irregular code, like TOTP
                DateTime current = DateTime.UtcNow;
                // Truncates to the current minute, so the first delay reaches the next boundary:
                // at 10:15:42.3 the target is 10:15:00 and the wait is 17.7 seconds.
                var syncTarget = new DateTime(current.Year, current.Month, current.Day, current.Hour, current.Minute, 0);
                // ContinueWith runs whether the delay finished or was cancelled, so the loop
                // checks the token before the first tick; a cancel during the inner Delay ends the
                // loop by throwing inside this detached task.
                Task.Delay(syncTarget.AddMinutes(1) - current, token).ContinueWith(async t =>
                {
                    while (!token.IsCancellationRequested)
                    {
                        OnTheMinute?.Invoke(this, new EventArgs());
                        // Each later tick waits a flat minute after the handlers return, so slow
                        // handlers push later ticks past the boundary.
                        await Task.Delay(TimeSpan.FromMinutes(1), token);
                    }
                });
            }
        }

        public HubProxyUpdateEvents()
        {
        }

        public HubProxyUpdateEvents(bool ignoreUnlock)
        {
            _ignoreUnlock = ignoreUnlock;
        }

        public void SetProxy(HubConnection connection)
        {
            // Unregisters the previous handlers first, so calling SetProxy again, for a new or
            // reconnected connection, never leaves an event raised twice per message.
            foreach (IDisposable disposable in _hubSubscriptions)
            {
                disposable.Dispose();
            }

            _hubSubscriptions.Clear();
            Proxy = connection;

            _hubSubscriptions.Add(Proxy.On("NotifyAccountAppAccessPolicyUnlocked",
                (int accountAppAccessPolicyId) =>
                {
                    // Checked at call time, but _ignoreUnlock is readonly, so the choice is fixed
                    // by the constructor.
                    if (!_ignoreUnlock)
                        AccountAppAccessPolicyUnlocked?.Invoke(this, new AccountAppAccessPolicyEventArgs(accountAppAccessPolicyId));
                }));

            _hubSubscriptions.Add(Proxy.On("NotifyAttemptDataSetInstanceRoleInitialisation",
                () => { AttemptDataSetInstanceRoleInitialisation?.Invoke(this, EventArgs.Empty); }));

            _hubSubscriptions.Add(Proxy.On("ObjNotifyDataSetInstanceUpdatedOrRoleAdded",
                (NotifyParameters notifyParams) =>
                {
                    ObjDataSetInstanceUpdatedOrRoleAdded?.Invoke(this, new NotifyObjectEventArgs(notifyParams));
                }));

            // UI Events
            _hubSubscriptions.Add(Proxy.On("NotifyDataSetInstanceDeleted",
                (int dataSetInstanceId) => { DataSetInstanceDeleted?.Invoke(this, new DataSetInstanceEventArgs(dataSetInstanceId, 0)); }));
            _hubSubscriptions.Add(Proxy.On("NotifyDataSetInstanceRoleAwaitingRsaDecryption",
                (int dataSetInstanceId, int encryptingPartyId) =>
                {
                    // Unlike the deletion handler, which passes 0, this passes the sender's
                    // encryptingPartyId as the second value.
                    DataSetInstanceRoleAwaitingRsaDecryption?.Invoke(this, new DataSetInstanceEventArgs(dataSetInstanceId, encryptingPartyId));
                }));
            _hubSubscriptions.Add(Proxy.On("NotifyDataSetInstanceRoleUpdated",
                (NotifyDataSetInstanceRoleUpdatedParameters updatedRoleToNotify) =>
                {
                    DataSetInstanceRoleUpdated?.Invoke(this, new DataSetInstanceSharedEventArgs(updatedRoleToNotify));
                }));
            _hubSubscriptions.Add(Proxy.On("NotifyDataSetInstanceRoleRemoved",
                (int dataSetInstanceRoleId) => { DataSetInstanceRoleRemoved?.Invoke(this, new DataSetInstanceRoleEventArgs(dataSetInstanceRoleId)); }));
            _hubSubscriptions.Add(Proxy.On("NotifyDataSetInstanceTemplateAdded", (int dataSetInstanceTemplateId) =>
            {
                DataSetInstanceTemplateAdded?.Invoke(this, new DataSetInstanceTemplateEventArgs(dataSetInstanceTemplateId));
            }));
            _hubSubscriptions.Add(Proxy.On("NotifyDataSetInstanceTemplateDeleted", (int dataSetInstanceTemplateId) =>
            {
                DataSetInstanceTemplateDeleted?.Invoke(this, new DataSetInstanceTemplateEventArgs(dataSetInstanceTemplateId));
            }));
            _hubSubscriptions.Add(Proxy.On("ObjNotifySamlApplicationAdded",
                (NotifyParameters notifyParams) => { ObjSamlApplicationAdded?.Invoke(this, new NotifyObjectEventArgs(notifyParams)); }));
            _hubSubscriptions.Add(Proxy.On("NotifySamlApplicationRemoved",
                (int samlAccountServiceProviderId) => { SamlApplicationRemoved?.Invoke(this, new SamlApplicationEventArgs(samlAccountServiceProviderId)); }));
        }

        public void RaiseDataSetInstanceUpdatedOrRoleAddedEvent(int dataSetInstanceId)
        {
            // Raised locally with a null sender and a null second value, unlike the hub-driven
            // events, which pass this as sender.
            DataSetInstanceUpdatedOrRoleAdded?.Invoke(null, new DataSetInstanceEventArgs(dataSetInstanceId, null));
        }
    }
}
