/*
 * Each time the Quartz scheduler fires it, checks through SignalRServer.EnsureRunning that the
 * SignalR server is running, and tracks health across runs in static fields: a count of
 * consecutive failures and the time of the last healthy check. A healthy result resets both and
 * logs any recovery, while a failed one logs errors, adds a critical line from the third failure
 * in a row and dumps server diagnostics.
 */
using System;
using System.Threading.Tasks;
using CalmeMex.DesktopAgent.SystrayApp.SystemMonitor;
using CalmeMex.Logging;
using CalmeMex.Windows.Native;
using Quartz;

namespace CalmeMex.DesktopAgent.SystrayApp.Jobs;

/// <summary>
/// Background job that ensures the SignalR server stays alive and healthy.
/// Runs periodically to check server health and automatically restart if needed for browser extension connectivity.
/// </summary>
public class SignalRServerKeepAliveJob : IJob
{
    private static readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();
    
    // Track consecutive failures for better diagnostics
    private static int _consecutiveFailures = 0;
    /// <summary>
    /// Set at type initialization, so an early failure reports the time since the class was first
    /// used rather than since a real success.
    /// </summary>
    private static DateTime _lastSuccessfulCheck = DateTime.Now;

    public Task Execute(IJobExecutionContext context)
    {
        try
        {
            _logger.Trace("=== SignalR Server Keep-Alive Check ===");
            _logger.Trace($"Last successful check: {(DateTime.Now - _lastSuccessfulCheck).TotalMinutes:F1} minutes ago");
            
            // .Result blocks the scheduler thread until the check completes; a faulted check
            // throws an AggregateException, which the catch below logs without counting it as a
            // failed check.
            bool isHealthy = SignalRServer.EnsureRunning().Result;
            
            if (isHealthy)
            {
                if (_consecutiveFailures > 0)
                {
                    _logger.Info($"SignalR server recovered after {_consecutiveFailures} failed check(s)");
                }
                
                _consecutiveFailures = 0;
                _lastSuccessfulCheck = DateTime.Now;
                _logger.Trace($"SignalR Server is healthy - Listening on: {SignalRServer.ServerUrl}");
            }
            else
            {
                _consecutiveFailures++;
                TimeSpan timeSinceLastSuccess = DateTime.Now - _lastSuccessfulCheck;
                
                _logger.Error($"✗ SignalR server health check FAILED (failure #{_consecutiveFailures})", LoggerMessageCode.InvalidFunctionCall);
                _logger.Error($"  Time since last successful check: {timeSinceLastSuccess.TotalMinutes:F1} minutes", LoggerMessageCode.InvalidFunctionCall);
                _logger.Error($"  Browser extensions will NOT be able to connect!", LoggerMessageCode.InvalidFunctionCall);
                
                // Example: three checks returning false raise the count to 3, so the third and
                // every later failure also log the critical line, and one healthy check resets the
                // count to 0.
                if (_consecutiveFailures >= 3)
                {
                    _logger.Error($"  CRITICAL: SignalR server has failed {_consecutiveFailures} consecutive health checks!", LoggerMessageCode.InvalidFunctionCall);
                }
                
                _logger.Debug(SignalRServer.GetDiagnostics());
            }
        }
        catch (Exception e)
        {
            _logger.Error($"Exception in SignalR Server Keep-Alive job: {e.Message}", LoggerMessageCode.InvalidFunctionCall);
            _logger.Error(e, LoggerMessageCode.InvalidFunctionCall);
        }

        return Task.CompletedTask;
    }
}
