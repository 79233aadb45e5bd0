using System;
using System.Threading;
using System.Threading.Tasks;
using CalmeMex.Crypto;
using CalmeMex.DesktopAgent.SystrayApp.Configuration;
using CalmeMex.Logging;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.Model.Common.UserMessagingHub;
using CalmeMex.Model.Common.V3Api;
using Microsoft.AspNetCore.SignalR.Client;

namespace CalmeMex.DesktopAgent.SystrayApp.SystemMonitor
{
    /// <summary>
    /// The logged-in user's connection to the cloud's UserMessagingHub (AppSettings.MessagingHubUrl): bookmark updates go to the
    /// bookmark list (GlobalState.UpdateEvents), and the hub's messages to the agent are raised through the six handlers below,
    /// which the browser extension's local hub raises too. A dropped connection is retried after 0, 2, 10 and 30 seconds
    /// (Reconnected when it comes back); after that it stays Disconnected until Start is called again.
    /// </summary>
    public class MessagingHubListener
    {
        private static readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();
        private static readonly TimeSpan[] ReconnectDelays = { TimeSpan.Zero, TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(30) };

        private readonly object _lock = new object();

        public static MessagingHubListener Current { get; } = new MessagingHubListener();

        public HubConnection MessagingHubConnection { get; private set; }

        public EventHandler<string> UserDisabled;

        public EventHandler<int> LaunchBookmark;

        public EventHandler<BrowserContentScriptUserAgentDetails> BrowserExtensionPageLoaded;

        public EventHandler<LoginResult3> LoginFromWebAppSession;

        public EventHandler Logout;

        public EventHandler Reconnected;

        /// <summary>
        /// (Re)connects to the hub as the logged-in user; the connection is made in the background
        /// </summary>
        public void Start()
        {
            HubConnection connection;
            lock (_lock)
            {
                Stop();

                var loginResult = ApplicationState.Current.UserContext.LoginResult3;
                var url = new UriBuilder(AppSettings.MessagingHubUrl.TrimEnd('/') + "/UserMessagingHub")
                {
                    Query = UserMessagingHubParameters.GenerateQueryString(loginResult, CryptoUtils.GenerateSignalRAuthenticationSignature)
                };

                connection = new HubConnectionBuilder().WithUrl(url.Uri).Build();

                connection.On<string>("notifyDisabledAndLogOut", message => UserDisabled?.Invoke(this, message));
                connection.On<string>("NotifyUserSessionTerminated", reason => Logout?.Invoke(this, EventArgs.Empty));
                connection.On<int>("LaunchDesktopBookmark", id => LaunchBookmark?.Invoke(this, id));
                connection.On<LoginResult3>("LoginFromWebAppSession", result => LoginFromWebAppSession?.Invoke(this, result));
                connection.On<BrowserContentScriptUserAgentDetails>("BrowserExtensionPageLoaded", details => BrowserExtensionPageLoaded?.Invoke(this, details));
                connection.Closed += error => OnClosed(connection, error);

                GlobalState.Instance.UpdateEvents.SetProxy(connection);
                MessagingHubConnection = connection;
            }

            _ = ConnectAsync(connection, false);
        }

        public void Stop()
        {
            HubConnection connection;
            lock (_lock)
            {
                connection = MessagingHubConnection;
                MessagingHubConnection = null;
            }

            if (connection is null)
                return;

            connection.SetState(HubConnectionState.Disconnected);
            _ = connection.DisposeAsync();
            _logger.Info("Messaging hub connection stopped.");
        }

        private async Task ConnectAsync(HubConnection connection, bool reconnecting)
        {
            foreach (var delay in reconnecting ? ReconnectDelays : new[] { TimeSpan.Zero })
            {
                await Task.Delay(delay).ConfigureAwait(false);

                if (!ReferenceEquals(connection, MessagingHubConnection))
                    return;

                connection.SetState(reconnecting ? HubConnectionState.Reconnecting : HubConnectionState.Connecting);
                try
                {
                    await connection.StartAsync().ConfigureAwait(false);
                    connection.SetState(HubConnectionState.Connected);
                    _logger.Info($"Connected to the messaging hub at {AppSettings.MessagingHubUrl}.");

                    if (reconnecting)
                        Reconnected?.Invoke(this, EventArgs.Empty);
                    return;
                }
                catch (Exception error)
                {
                    _logger.Warn($"Cannot reach the messaging hub at {AppSettings.MessagingHubUrl}: {error.GetBaseException().Message}", LoggerMessageCode.MessagingHubError);
                }
            }

            connection.SetState(HubConnectionState.Disconnected);
        }

        private Task OnClosed(HubConnection connection, Exception error)
        {
            if (!ReferenceEquals(connection, MessagingHubConnection))
                return Task.CompletedTask;

            _logger.Warn($"Messaging hub connection lost{(error is null ? "" : ": " + error.Message)}; reconnecting.", LoggerMessageCode.MessagingHubError);
            _ = ConnectAsync(connection, true);
            return Task.CompletedTask;
        }
    }
}
