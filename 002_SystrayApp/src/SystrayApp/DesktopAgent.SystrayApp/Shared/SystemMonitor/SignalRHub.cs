/*
 * Receives calls from connected SignalR clients and passes each one on to the matching event
 * delegate on MessagingHubListener.Current, with null as the sender. Each method logs a trace
 * first. A call that has no subscribed handler only leaves that log entry.
 */
using Microsoft.AspNet.SignalR;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Windows.Native;

namespace CalmeMex.DesktopAgent.SystrayApp.SystemMonitor
{
    public class SignalRHub : Hub
    {
        #region Private Members

        /// <summary>
        /// Static, because SignalR creates a new hub instance for each invocation, so all instances
        /// share one logger.
        /// </summary>
        private static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        #endregion

        #region Public Methods

        public void LaunchDesktopBookmark(int id)
        {
            _logger.Trace($"Received notification that a bookmark with ID {id} should be launched, calling event handler.");
            // The null-conditional invoke does nothing when no handler is attached, so the
            // bookmark id is simply dropped.
            MessagingHubListener.Current.LaunchBookmark?.Invoke(null, id);
        }

        public void LoginFromWebAppSession(LoginResult3 loginResult)
        {
            // Invoke login callback from the DAL to ensure that all is set properly.
            _logger.Trace($"Received login session from connected plugin.");
            MessagingHubListener.Current.LoginFromWebAppSession?.Invoke(null, loginResult);
        }

        public void Logout()
        {
            // Invoke logout callback from the DAL to ensure that all is set properly.
            _logger.Trace($"Received logout instruction from connected plugin.");
            // Both the sender and the argument are null, so handlers must not read the event
            // argument.
            MessagingHubListener.Current.Logout?.Invoke(null, null);
        }

        public void BrowserExtensionPageLoaded(BrowserContentScriptUserAgentDetails userAgentInfo)
        {
            // Forwards only when both Url and UserAgent contain visible text; a Url of only spaces
            // takes the debug branch instead.
            if ((userAgentInfo != null) && (!string.IsNullOrWhiteSpace(userAgentInfo.Url)) && (!string.IsNullOrWhiteSpace(userAgentInfo.UserAgent)))
            {
                _logger.Trace($"Received notification that content script loaded on URL {userAgentInfo.Url}.");
                MessagingHubListener.Current.BrowserExtensionPageLoaded?.Invoke(null, userAgentInfo);
            }
            else
            {
                _logger.Debug($"Received notification that content script loaded, but information is incomplete.");
            }
        }

        #endregion
    }
}
