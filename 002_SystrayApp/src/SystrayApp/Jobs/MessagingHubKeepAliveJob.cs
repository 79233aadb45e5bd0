using System.Threading.Tasks;
using CalmeMex.DesktopAgent.SystrayApp.SystemMonitor;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.Windows.Native;
using Quartz;

namespace CalmeMex.DesktopAgent.SystrayApp.Jobs;

/// <summary>
/// Background job that ensures the SignalR MessagingHub connection stays alive and healthy.
/// Provides a safety net if automatic reconnection fails to re-establish connection.
/// </summary>
public class MessagingHubKeepAliveJob : IJob
{
    private static readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

    public Task Execute(IJobExecutionContext context)
    {
        if (MessagingHubListener.Current.MessagingHubConnection == null)
        {
            // Check if user is supposed to be logged in
            bool isLoggedIn = ApplicationState.LoggedIn;
            
            _logger.Trace($"MessagingHub KeepAlive: No hub connection exists. User logged in: {isLoggedIn}");
            
            // Only log as WARNING if user IS logged in (that's unexpected)
            // If user is not logged in, this is expected - just trace log it
            if (isLoggedIn)
            {
                _logger.Warn("MessagingHub connection is NULL but user IS logged in. This is unexpected - attempting to create connection.", LoggerMessageCode.InvalidFunctionCall);
                MessagingHubListener.Current.Start();
            }
            
            return Task.CompletedTask;
        }

        var connectionState = MessagingHubListener.Current.MessagingHubConnection.State;
        var isLoggedInStatus = ApplicationState.LoggedIn;
        var userName = ApplicationState.Current.UserContext.LoginResult?.UserName ?? "Unknown";

        _logger.Trace($"=== MessagingHub KeepAlive Check ===");
        _logger.Trace($"Connection state: {connectionState}, User: {(isLoggedInStatus ? userName : "NOT LOGGED IN")}");

        // If user is logged in but connection is disconnected, attempt to restart
        if (isLoggedInStatus && connectionState == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Disconnected)
        {
            _logger.Warn("MessagingHub connection is DISCONNECTED while user is logged in. Attempting to reconnect...", LoggerMessageCode.InvalidFunctionCall);
            _logger.Info("This should only happen if automatic reconnection was exhausted.");
            MessagingHubListener.Current.Start();
        }
        // If user is NOT logged in but connection exists, disconnect it
        else if (!isLoggedInStatus && connectionState == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
        {
            _logger.Warn("MessagingHub is CONNECTED but user is NOT logged in. This is unexpected - stopping connection.", LoggerMessageCode.InvalidFunctionCall);
            MessagingHubListener.Current.Stop();
        }
        // Connection is connecting or reconnecting - normal, no action needed
        else if (connectionState == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connecting)
        {
            _logger.Debug("MessagingHub is currently connecting... (normal during startup)");
        }
        else if (connectionState == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Reconnecting)
        {
            _logger.Debug("MessagingHub is currently reconnecting... (automatic reconnection in progress)");
        }
        // Healthy connection - no action needed
        else if (connectionState == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected && isLoggedInStatus)
        {
            _logger.Trace("MessagingHub connection is healthy (Connected)");
        }

        return Task.CompletedTask;
    }
}
