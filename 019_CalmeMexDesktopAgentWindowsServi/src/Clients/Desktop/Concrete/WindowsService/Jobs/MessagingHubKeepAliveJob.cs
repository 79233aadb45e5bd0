/*
 * Quartz job that, on each run, restarts the messaging hub connection when it has dropped to
 * Disconnected while ApplicationState reports a logged-in user.
 */
using CalmeMex.Logging;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.DesktopAgent.WindowsService.SystemMonitor;
using Quartz;
using Microsoft.AspNet.SignalR.Client;

namespace CalmeMex.DesktopAgent.WindowsService.Jobs
{
    public class MessagingHubKeepAliveJob : IJob
    {

        private static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        public void Execute(IJobExecutionContext context)
        {
            // not initialised?
            if (MessagingHubListener.Current.MessagingHubConnection == null) return;

            // Both conditions must hold, so a disconnected hub stays down after logout and an open
            // or connecting one is never restarted.
            if (MessagingHubListener.Current.MessagingHubConnection.State == ConnectionState.Disconnected
                && ApplicationState.LoggedIn)
            {
                // respawn it...
                MessagingHubListener.Current.Start();
            }
        }
    }
}
