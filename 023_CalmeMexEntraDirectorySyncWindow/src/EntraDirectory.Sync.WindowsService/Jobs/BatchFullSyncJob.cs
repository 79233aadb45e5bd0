/*
 * Quartz job that starts a full directory sync through the shared service context each time it
 * fires. When domain monitoring is enabled in the settings, it only logs a trace and returns.
 */
using CalmeMex.Logging;
using Quartz;
using CalmeMex.EntraDirectory.Sync.WindowsService.Helpers;
using CalmeMex.Windows.Native;
using System.Threading.Tasks;

namespace CalmeMex.EntraDirectory.Sync.WindowsService.Jobs
{
    public class BatchFullSyncJob : IJob
    {
        #region private constants

        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        #endregion

        public async Task Execute(IJobExecutionContext context)
        {
            if (ServiceContext.Current.EdsSettings.EnableDomainMonitor)
            {
                _logger.Trace($"Full Sync batch triggered but not running due to real time Group monitoring");
                return;
            }

            _logger.Info($"Scheduled Full Sync job starting...");
            // The full sync runs through the shared context, so the job holds no state of its own
            // between triggers.
            ServiceContext.Current.DoFullSyncNow();
        }
    }
}
