/*
 * Keeps an agent connected to a SignalR hub named "WebAppHub" and answers the work that hub pushes
 * to it. The constructor sends identity headers, subscribes to hub messages and wires each one to
 * a handler. Most operations come in pairs: a request message is answered with "acceptWork", and a
 * later actual message carries the arguments. Those arguments go to an Active Directory,
 * encryption, service or syslog responder, and the result returns through a "respond" hub method.
 * A timer drives connecting: StartListening starts it and each tick tries to open the connection.
 * State changes replace the library's own reconnect with the timer, and StopListening and Dispose
 * end the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Hubs;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.Logging;

using CalmeMex.Model.Common.Models;

using System.Threading;




namespace CalmeMex.ActiveDirectory.Comet.AgentEnd
{
    /// <summary>
    /// Adds to the shared service endpoint a check that the handlers use to decide whether this
    /// agent takes reload and full-sync work for a given account directory.
    /// </summary>
    public interface IAdcServiceEndpoint : CalmeMex.ActiveDirectory.Comet.EitherEnd.IAdcServiceEndpoint
    {
        /// <summary>
        /// True when this agent is the one responsible for the account directory with this id; a
        /// false answer makes the handlers ignore the message.
        /// </summary>
        bool ControlsAccountDirectory(int accountDirectoryId);
    }





    /// <summary>
    /// Adds to the shared syslog endpoint a switch that decides whether this agent accepts
    /// log-writing work.
    /// </summary>
    public interface ISyslogEndpoint : CalmeMex.ActiveDirectory.Comet.EitherEnd.ISyslogEndpoint
    {
        /// <summary>
        /// When false, requestWriteLogs is not accepted, so no writeLogs work follows from it for
        /// this agent.
        /// </summary>
        bool SyslogEnabled();
    }





    /// <summary>
    /// Wraps one hub connection and its subscriptions. It raises PropertyChanged for Connected
    /// whenever the connection state changes, so a bound view can follow it.
    /// </summary>
    public sealed class AgentFaceplate : IDisposable, System.ComponentModel.INotifyPropertyChanged
    {
        // the period between successive attempts to connect
        public static TimeSpan ConnectionInterval { get { return TimeSpan.FromSeconds(30); } }

        // the time since this agent has last been called by the faceplate
        public DateTime LastCalledAt { get; private set; }

        // the maximum time a connection can be idle for
        public static TimeSpan LastCalledTimeout { get { return TimeSpan.FromHours(12); } }

        #region Agent Constructor

        /// <summary>
        /// Builds the connection and all subscriptions but does not connect; nothing reaches the
        /// hub until StartListening is called.
        /// </summary>
        public AgentFaceplate(
            string account,
            string key,
            Guid adcIdentifier,
            string adcVersion,
            Uri webAppUri,
            IActiveDirectoryEndpoint activeDirectoryResponder,
            IEncryptionEndpoint encryptionResponder,
            IAdcServiceEndpoint adcServiceResponder,
            ISyslogEndpoint syslogResponder,
            ILogger logger,
            SupportedFeatures supportedFeatures = SupportedFeatures.AdcFeature | SupportedFeatures.EnterpriseFeature
            )
        {
            // Removes spaces from the enum's text before it is sent as a header. For example, a
            // comma-and-space separated list of two flags becomes "AdcFeature,EnterpriseFeature".
            string supportedFeatureString = supportedFeatures.ToString().Replace(" ", string.Empty);

            // Headers must be added before the connection starts, because they go out with the
            // connection's requests; that is why they are set here rather than in StartListening.
            _hubConnection = new HubConnection(webAppUri.ToString());

            _hubConnection.Headers.Add("Account", account);
            _hubConnection.Headers.Add("Key", key);
            _hubConnection.Headers.Add("AdcIdentifier", adcIdentifier.ToString());
            _hubConnection.Headers.Add("AdcVersion", adcVersion);
            _hubConnection.Headers.Add("SupportedFeatures", supportedFeatureString);

            // Subscribed before any start so that the first transition to Connected already raises
            // PropertyChanged.
            _hubConnection.StateChanged += HubConnection_StateChanged;

            // The proxy must be created before the connection starts, or its subscriptions would
            // not be tied to the hub.
            _hubProxy = _hubConnection.CreateHubProxy("WebAppHub");

            // This constructor leaves the timer stopped, so the callback runs only after
            // StartListening or the Disconnected handler calls Change.
            _timer = new Timer(new TimerCallback((o) => TimerCallback_TryConnecting()));

            _logger = logger;

            ActiveDirectoryResponder = activeDirectoryResponder;
            EncryptionResponder = encryptionResponder;
            AdcServiceResponder = adcServiceResponder;
            SyslogResponder = syslogResponder;

            // don't let this connection timeout when the faceplate hasn't called it
            LastCalledAt = DateTime.UtcNow; 

            // these are the messages sent from the faceplate to the agent
            _requestLoginUser = _hubProxy.Subscribe("requestLoginUser");
            // Every request message for an operation shares the one-token AcceptWork handler,
            // which only claims the work; the matching actual message is handled separately.
            _requestLoginUser.Received += AcceptWork;

            _actualLoginUser = _hubProxy.Subscribe("actualLoginUser");
            _actualLoginUser.Received += LoginUser;

            _requestLoginUserEncrypted = _hubProxy.Subscribe("requestLoginUserEncrypted");
            _requestLoginUserEncrypted.Received += AcceptWork;

            _actualLoginUserEncrypted = _hubProxy.Subscribe("actualLoginUserEncrypted");
            _actualLoginUserEncrypted.Received += LoginUserEncrypted;

            _requestChangePassword = _hubProxy.Subscribe("requestChangePassword");
            _requestChangePassword.Received += AcceptWork;

            _actualChangePassword = _hubProxy.Subscribe("actualChangePassword");
            _actualChangePassword.Received += ChangePassword;

            _requestChangePasswordEncrypted = _hubProxy.Subscribe("requestChangePasswordEncrypted");
            _requestChangePasswordEncrypted.Received += AcceptWork;

            _actualChangePasswordEncrypted = _hubProxy.Subscribe("actualChangePasswordEncrypted");
            _actualChangePasswordEncrypted.Received += ChangePasswordEncrypted;

            _requestSetPassword = _hubProxy.Subscribe("requestSetPassword");
            _requestSetPassword.Received += AcceptWork;

            _actualSetPassword = _hubProxy.Subscribe("actualSetPassword");
            _actualSetPassword.Received += SetPassword;

            _requestSetPasswordEncrypted = _hubProxy.Subscribe("requestSetPasswordEncrypted");
            _requestSetPasswordEncrypted.Received += AcceptWork;

            _actualSetPasswordEncrypted = _hubProxy.Subscribe("actualSetPasswordEncrypted");
            _actualSetPasswordEncrypted.Received += SetPasswordEncrypted;

            _requestUnlock = _hubProxy.Subscribe("requestUnlock");
            _requestUnlock.Received += AcceptWork;

            _actualUnlock = _hubProxy.Subscribe("actualUnlock");
            _actualUnlock.Received += Unlock;

            _requestGetPersonKeyKey = _hubProxy.Subscribe("requestGetPersonKeyKey");
            _requestGetPersonKeyKey.Received += AcceptWork;

            _actualGetPersonKeyKey = _hubProxy.Subscribe("actualGetPersonKeyKey");
            _actualGetPersonKeyKey.Received += GetPersonKeyKey;

            _requestPreparePendingRoleShares = _hubProxy.Subscribe("requestPreparePendingRoleShares");
            _requestPreparePendingRoleShares.Received += AcceptWork;

            _actualPreparePendingRoleShares = _hubProxy.Subscribe("actualPreparePendingRoleShares");
            _actualPreparePendingRoleShares.Received += PreparePendingRoleShares;

            _requestFinaliseAdminShare = _hubProxy.Subscribe("requestFinaliseAdminShare");
            _requestFinaliseAdminShare.Received += AcceptWork;

            _actualFinaliseAdminShare = _hubProxy.Subscribe("actualFinaliseAdminShare");
            _actualFinaliseAdminShare.Received += FinaliseAdminShare;

            _requestNotifyPartyRsaReady = _hubProxy.Subscribe("requestNotifyPartyRsaReady");
            _requestNotifyPartyRsaReady.Received += AcceptWork;

            _actualNotifyPartyRsaReady = _hubProxy.Subscribe("actualNotifyPartyRsaReady");
            _actualNotifyPartyRsaReady.Received += NotifyPartyRsaReady;

            // reloadConfiguration(int accountDirectoryId)
            _reloadConfiguration = _hubProxy.Subscribe("reloadConfiguration");
            // Not paired with a request: the single argument is an account directory id rather
            // than a work identifier, and no reply is sent.
            _reloadConfiguration.Received += ReloadConfiguration;

            // requestStartFullSync(identifier, int accountDirectoryId)
            _requestStartFullSync = _hubProxy.Subscribe("requestStartFullSync");
            // Unlike the other request messages, acceptance here depends on whether this agent
            // controls the account directory named in the second argument.
            _requestStartFullSync.Received += ControlsAccountDirectory;

            // startFullSync(identifier, int accountDirectoryId) returns DateTime
            _actualStartFullSync = _hubProxy.Subscribe("actualStartFullSync");
            _actualStartFullSync.Received += StartFullSync;

            // requestWriteLogs(identifier)
            _requestWriteLogs = _hubProxy.Subscribe("requestWriteLogs");
            // Acceptance depends on the local syslog switch rather than being automatic.
            _requestWriteLogs.Received += SyslogEnabled;

            // writeLogs(identifier, IEnumerable<SyslogMessage> messages) returns bool
            _actualWriteLogs = _hubProxy.Subscribe("actualWriteLogs");
            _actualWriteLogs.Received += WriteLogs;
        }

        #endregion





        #region Connection and Dispose

        public HubConnection HubConnection { get { return _hubConnection; } }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Read straight from the live connection state, which can differ from the private
        /// _connected flag used by the connect loop.
        /// </summary>
        public bool Connected => _hubConnection.State == Microsoft.AspNet.SignalR.Client.ConnectionState.Connected;

        /// <summary>
        /// Reconnecting and Disconnected drive the timer loop; other states only raise the property
        /// change.
        /// </summary>
        void HubConnection_StateChanged(StateChange o)
        {
            // Raised on every transition, including the intermediate Connecting and Reconnecting
            // states, so listeners re-read Connected each time.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Connected)));
            switch (o.NewState)
            {
                case Microsoft.AspNet.SignalR.Client.ConnectionState.Reconnecting:

                    // don't try to connect with the timer while the connection is reconnecting
                    _timer.Change(Timeout.Infinite, Timeout.Infinite);

                    // don't let the connection reconnect by itself - stop it to avoid a zombie
                    _hubConnection.Stop();

                    break;

                // Also reached after the Stop call in the Reconnecting case. There, _connected is
                // still true, so the timer restarts: Reconnecting leads to Stop, then
                // Disconnected, then a retry at once and every 30 seconds after.
                case Microsoft.AspNet.SignalR.Client.ConnectionState.Disconnected:

                    // StopListening clears this flag before it stops the connection, so a
                    // deliberate stop lands here with false and does not restart the timer.
                    if (_connected)
                    {
                        // the connection has been lost, so suppose I might as well retry
                        _logger.Trace("We've been disconnected, so will try to reconnect.");

                        _connected = false;

                        // Fires the first retry immediately, then every ConnectionInterval until a
                        // start succeeds.
                        _timer.Change(TimeSpan.FromSeconds(0), ConnectionInterval);
                    }

                    break;

            }
        }

        /// <summary>
        /// Runs on a thread-pool thread for each timer tick. A failed or timed-out attempt leaves
        /// the timer running, so the next tick tries again.
        /// </summary>
        void TimerCallback_TryConnecting()
        {
            _logger.Trace("Trying to connect.");

            try
            {
                // Waits at most half the interval: with a 30-second interval, each attempt gets 15
                // seconds, which stays within the tick period.
                bool connected = _hubConnection.Start().Wait(TimeSpan.FromSeconds(ConnectionInterval.TotalSeconds / 2));

                if (connected)
                {
                    // Takes the same lock as StartListening and StopListening, so the flag, the
                    // timer and the pending task change together.
                    lock (_timer)
                    {
                        _connected = true;
                        
                        _timer.Change(Timeout.Infinite, Timeout.Infinite);

                        // Completes the task handed out by StartListening and clears it, so a
                        // later StartListening sees _connected and returns a completed task
                        // instead.
                        if (!(_completionSource is null))
                        {
                            _completionSource.TrySetResult(true);
                            _completionSource = null;
                        }
                    }
                }
            }
            catch (AggregateException ae)
            {
                // A faulted start surfaces here from Wait; catching it keeps the timer callback
                // alive for the next retry.
                ae.Flatten();
            }

            if (_connected)
            {
                _logger.Trace("We're now connected.");
            }
            else
            {
                _logger.Trace("We've failed to connect in this attempt.");
            }
        }

        /// <summary>
        /// Safe to call repeatedly: all callers share one pending task while a connection attempt
        /// is in progress.
        /// </summary>
        public Task<bool> StartListening()
        {
            lock (_timer)
            {
                _logger.Trace("Checking if we're already connected.");

                if (_connected)
                {
                    _logger.Trace("We're already connected.");
                    return Task.FromResult(true);
                }
                else if (!(_completionSource is null))
                {
                    _logger.Trace("We're already trying to connect.");
                    // A second caller gets the same task as the first rather than starting another
                    // connect loop.
                    return _completionSource.Task;
                }
                else
                {
                    // Created before the timer starts, so a tick that connects at once always
                    // finds a source to complete.
                    _completionSource = new TaskCompletionSource<bool>();

                    _logger.Trace("We're not connected, so started trying to connect.");
                    _timer.Change(TimeSpan.FromSeconds(0), ConnectionInterval);

                    return _completionSource.Task;
                }
            }
        }

        /// <summary>
        /// Stops the retry loop whether or not a connection exists, and leaves the agent ready for
        /// a fresh StartListening.
        /// </summary>
        public void StopListening()
        {
            lock (_timer)
            {
                _logger.Trace("Checking if we're already connected.");

                // Stopping the timer first prevents a pending tick from reconnecting after this
                // method returns.
                _timer.Change(Timeout.Infinite, Timeout.Infinite);

                if (_connected)
                {
                    // Cleared before Stop so the resulting Disconnected event does not restart the
                    // timer.
                    _connected = false;

                    _hubConnection.Stop();

                    _logger.Trace("We're now disconnected.");
                }
                else
                {
                    // A caller still waiting on StartListening sees its task cancelled rather than
                    // left pending.
                    if (!(_completionSource is null))
                    {
                        _completionSource.TrySetCanceled();
                    }

                    _logger.Trace("We're not connected.");
                }

                // Cleared in both branches so the next StartListening creates a new source.
                _completionSource = null;
            }
        }

        /// <summary>
        /// Detaches every handler that the constructor attached, then releases the connection and
        /// the timer.
        /// </summary>
        public void Dispose()
        {
            _requestLoginUser.Received -= AcceptWork;
            _actualLoginUser.Received -= LoginUser;

            _requestLoginUserEncrypted.Received -= AcceptWork;
            _actualLoginUserEncrypted.Received -= LoginUserEncrypted;

            _requestChangePassword.Received -= AcceptWork;
            _actualChangePassword.Received -= ChangePassword;

            _requestChangePasswordEncrypted.Received -= AcceptWork;
            _actualChangePasswordEncrypted.Received -= ChangePasswordEncrypted;

            _requestSetPassword.Received -= AcceptWork;
            _actualSetPassword.Received -= SetPassword;

            _requestSetPasswordEncrypted.Received -= AcceptWork;
            _actualSetPasswordEncrypted.Received -= SetPasswordEncrypted;

            _requestGetPersonKeyKey.Received -= AcceptWork;
            _actualGetPersonKeyKey.Received -= GetPersonKeyKey;

            _requestPreparePendingRoleShares.Received -= AcceptWork;
            _actualPreparePendingRoleShares.Received -= PreparePendingRoleShares;

            _requestFinaliseAdminShare.Received -= AcceptWork;
            _actualFinaliseAdminShare.Received -= FinaliseAdminShare;

            _requestNotifyPartyRsaReady.Received -= AcceptWork;
            _actualNotifyPartyRsaReady.Received -= NotifyPartyRsaReady;

            _reloadConfiguration.Received -= ReloadConfiguration;

            _requestStartFullSync.Received -= ControlsAccountDirectory;
            _actualStartFullSync.Received -= StartFullSync;

            _requestWriteLogs.Received -= SyslogEnabled;
            _actualWriteLogs.Received -= WriteLogs;

            _requestUnlock.Received -= AcceptWork;
            _actualUnlock.Received -= Unlock;


            // Disposing the connection stops it without clearing _connected, so this object is not
            // meant to be reused afterwards.
            _hubConnection.Dispose();
            _timer.Dispose();
        }

        #endregion





        #region Agent Endpoints

        /// <summary>
        /// Set once in the constructor and used by the login, password and unlock handlers.
        /// </summary>
        public IActiveDirectoryEndpoint ActiveDirectoryResponder { get; private set; }

        public IEncryptionEndpoint EncryptionResponder { get; private set; }

        public IAdcServiceEndpoint AdcServiceResponder { get; private set; }

        public ISyslogEndpoint SyslogResponder { get; private set; }

        #endregion





        #region 3Com Communication

        // one parameter construct
        void AcceptWork(object identifier)
        {
            // The time stamp is updated when the invoke task finishes, whether it succeeded or
            // failed.
            _hubProxy.Invoke("acceptWork", identifier)
                .ContinueWith(t => LastCalledAt = DateTime.UtcNow);
        }

        // check for and accept message details
        void AcceptWork(IList<JToken> tokens)
        {
            // Request messages carry only the work identifier; any other token count is ignored
            // and nothing is sent.
            if (tokens.Count == 1)
            {
                _hubProxy.Invoke("acceptWork", tokens[0])
                    .ContinueWith(t => LastCalledAt = DateTime.UtcNow);
            }
        }

        // generic response method: send the result when there is one
        void RespondWork(string name, object identifier, object result = null)
        {
            // Operations without a result value reply with just the identifier; the hub method
            // name is built from the operation name, so "Unlock" calls "respondUnlock".
            if (result is null)
            {
                _hubProxy.Invoke(string.Format("respond{0}", name), identifier)
                    .ContinueWith(t => LastCalledAt = DateTime.UtcNow);
            }
            else
            {
                _hubProxy.Invoke(string.Format("respond{0}", name), identifier, result)
                    .ContinueWith(t => LastCalledAt = DateTime.UtcNow);
            }
        }

        // process message and pass response back

        void LoginUser(IList<JToken> tokens)
        {
            // Expects the identifier followed by two string arguments; a message with any other
            // count is dropped silently.
            if (tokens.Count == 3)
            {
                // Blocks the receive handler until the responder finishes, then replies with the
                // result.
                LoginResult result = ActiveDirectoryResponder
                    .LoginUser(tokens[1].ToObject<string>(), tokens[2].ToObject<string>()).Result;

                RespondWork("LoginUser", tokens[0], result);
            }
        }

        void ChangePassword(IList<JToken> tokens)
        {
            // Four tokens: the identifier and three strings passed in order to the responder.
            if (tokens.Count == 4)
            {
                ChangePasswordResult result = ActiveDirectoryResponder
                    .ChangePassword(tokens[1].ToObject<string>(), tokens[2].ToObject<string>(), tokens[3].ToObject<string>()).Result;

                RespondWork("ChangePassword", tokens[0], result);
            }
        }

        void SetPassword(IList<JToken> tokens)
        {
            if (tokens.Count == 3)
            {
                ChangePasswordResult result = ActiveDirectoryResponder
                    .SetPassword(tokens[1].ToObject<string>(), tokens[2].ToObject<string>()).Result;

                RespondWork("SetPassword", tokens[0], result);
            }
        }

        void LoginUserEncrypted(IList<JToken> tokens)
        {
            if (tokens.Count == 3)
            {
                LoginResult result = ActiveDirectoryResponder
                    .LoginUserEncrypted(tokens[1].ToObject<string>(), tokens[2].ToObject<string>()).Result;

                RespondWork("LoginUserEncrypted", tokens[0], result);
            }
        }

        void ChangePasswordEncrypted(IList<JToken> tokens)
        {
            if (tokens.Count == 4)
            {
                ChangePasswordResult result = ActiveDirectoryResponder
                    .ChangePasswordEncrypted(tokens[1].ToObject<string>(), tokens[2].ToObject<string>(), tokens[3].ToObject<string>()).Result;

                RespondWork("ChangePasswordEncrypted", tokens[0], result);
            }
        }

        void SetPasswordEncrypted(IList<JToken> tokens)
        {
            if (tokens.Count == 3)
            {
                ChangePasswordResult result = ActiveDirectoryResponder
                    .SetPasswordEncrypted(tokens[1].ToObject<string>(), tokens[2].ToObject<string>()).Result;

                RespondWork("SetPasswordEncrypted", tokens[0], result);
            }
        }

        void Unlock(IList<JToken> tokens)
        {
            // Two tokens: the identifier and one string.
            if (tokens.Count == 2)
            {
                var result = ActiveDirectoryResponder
                    .Unlock(tokens[1].ToObject<string>()).Result;

                RespondWork("Unlock", tokens[0], result);
            }
        }

        void GetPersonKeyKey(IList<JToken> tokens)
        {
            // Five tokens: the identifier, three strings and an integer as the last argument.
            if (tokens.Count == 5)
            {
                string result = EncryptionResponder.GetPersonKeyKey(
                    tokens[1].ToObject<string>(),
                    tokens[2].ToObject<string>(),
                    tokens[3].ToObject<string>(),
                    tokens[4].ToObject<int>())
                    .Result;

                RespondWork("GetPersonKeyKey", tokens[0], result);
            }
        }

        void PreparePendingRoleShares(IList<JToken> tokens)
        {
            if (tokens.Count == 2)
            {
                var result = EncryptionResponder.PreparePendingRoleShares(
                    tokens[1].ToObject<ADCSharingModel>())
                    .Result;

                RespondWork("PreparePendingRoleShares", tokens[0], result);
            }
        }

        void FinaliseAdminShare(IList<JToken> tokens)
        {
            if (tokens.Count == 3)
            {
                // Only the third token is passed on; the second is accepted by the count check but
                // not read.
                string result = EncryptionResponder.FinaliseAdminShare(tokens[2].ToObject<string>())
                    .Result;

                RespondWork("FinaliseAdminShare", tokens[0], result);
            }
        }

        void NotifyPartyRsaReady(IList<JToken> tokens)
        {
            if (tokens.Count == 2)
            {
                // clients are waiting on accepting and then responding
                RespondWork("NotifyPartyRsaReady", tokens[0]);

                // The reply was already sent before this call, and its task is not waited on, so
                // the hub learns only that the message arrived, not the outcome.
                EncryptionResponder.NotifyPartyRsaReady(
                    tokens[1].ToObject<int>())
                    .ConfigureAwait(false);
            }
        }

        void ReloadConfiguration(IList<JToken> tokens)
        {
            if (tokens.Count == 1)
            {
                // The lone token is read as the directory id; a value that cannot convert to int
                // throws here.
                int accountDirectoryId = tokens[0].ToObject<int>();

                // Another agent may control this directory, so the reload runs only where the
                // check passes.
                if (AdcServiceResponder.ControlsAccountDirectory(accountDirectoryId))
                {
                    AdcServiceResponder.ReloadConfiguration(accountDirectoryId)
                        .ConfigureAwait(false);
                }
            }
        }

        void ControlsAccountDirectory(IList<JToken> tokens)
        {
            if (tokens.Count == 2)
            {
                // If this agent does not control the directory, nothing is sent, which leaves the
                // work for another agent to accept.
                if (AdcServiceResponder.ControlsAccountDirectory(tokens[1].ToObject<int>()))
                {
                    // The cast selects the single-identifier overload, which sends the token
                    // as-is.
                    AcceptWork((object)tokens[0]);
                }
            }
        }

        void StartFullSync(IList<JToken> tokens)
        {
            if (tokens.Count == 2)
            {
                // Blocks for the responder's result before replying.
                var result = AdcServiceResponder.StartFullSync(tokens[1].ToObject<int>())
                    .Result;

                RespondWork("StartFullSync", tokens[0], result);
            }
        }

        void SyslogEnabled(IList<JToken> tokens)
        {
            if (tokens.Count == 1)
            {
                // With syslog disabled no acceptance is sent, so the matching writeLogs work is
                // not claimed by this agent.
                if (SyslogResponder.SyslogEnabled())
                {
                    AcceptWork((object)tokens[0]);
                }
            }
        }

        void WriteLogs(IList<JToken> tokens)
        {
            if (tokens.Count == 2)
            {
                // Unlike the other handlers this does not block: the reply is sent from a
                // continuation once the write task completes, carrying its result.
                var task = SyslogResponder.WriteLogs(tokens[1].ToObject<List<SyslogMessage>>())
                    .ContinueWith(t => RespondWork("WriteLogs", tokens[0], t.Result));
            }
        }

        #endregion





        #region Private Fields and Methods

        /// <summary>
        /// Created once in the constructor; StartListening, StopListening and the timer callback
        /// start and stop it.
        /// </summary>
        private readonly HubConnection _hubConnection;
        private readonly IHubProxy _hubProxy;

        private readonly Subscription _requestLoginUser;
        private readonly Subscription _actualLoginUser;
        private readonly Subscription _requestLoginUserEncrypted;
        private readonly Subscription _actualLoginUserEncrypted;

        private readonly Subscription _requestChangePassword;
        private readonly Subscription _actualChangePassword;
        private readonly Subscription _requestChangePasswordEncrypted;
        private readonly Subscription _actualChangePasswordEncrypted;

        private readonly Subscription _requestSetPassword;
        private readonly Subscription _actualSetPassword;
        private readonly Subscription _requestSetPasswordEncrypted;
        private readonly Subscription _actualSetPasswordEncrypted;

        private readonly Subscription _requestGetPersonKeyKey;
        private readonly Subscription _actualGetPersonKeyKey;
        private readonly Subscription _requestPreparePendingRoleShares;
        private readonly Subscription _actualPreparePendingRoleShares;
        private readonly Subscription _requestFinaliseAdminShare;
        private readonly Subscription _actualFinaliseAdminShare;
        private readonly Subscription _requestNotifyPartyRsaReady;
        private readonly Subscription _actualNotifyPartyRsaReady;

        private readonly Subscription _reloadConfiguration;

        private readonly Subscription _requestStartFullSync;
        private readonly Subscription _actualStartFullSync;

        private readonly Subscription _requestWriteLogs;
        private readonly Subscription _actualWriteLogs;

        private readonly Subscription _requestUnlock;
        private readonly Subscription _actualUnlock;

        /// <summary>
        /// Also serves as the lock object for the connect loop's shared state.
        /// </summary>
        private readonly Timer _timer;

        private readonly ILogger _logger;
        /// <summary>
        /// True after a start attempt succeeded and until a disconnect or StopListening clears it;
        /// guarded by the lock on _timer in the listening methods.
        /// </summary>
        private bool _connected;
        /// <summary>
        /// Non-null only while a StartListening caller waits on a connection that has not yet been
        /// made.
        /// </summary>
        private TaskCompletionSource<bool> _completionSource;
        #endregion
    }
}
