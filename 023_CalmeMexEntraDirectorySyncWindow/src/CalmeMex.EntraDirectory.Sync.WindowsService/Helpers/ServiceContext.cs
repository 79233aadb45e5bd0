/*
 * Holds the sync service's process-wide state in one lazily created instance: the loaded settings,
 * flags describing sync progress, the listener threads and work item, and the clock offset
 * measured against the API server. Creating the instance loads settings from EdsSettingsHelper,
 * and other helpers replace them through the EdsSettings property. A full sync starts on a
 * thread-pool task and runs under a retry policy wrapped in a fallback policy. A stuck sync is
 * therefore retried three times and then ended without deletions.
 */
using CalmeMex.Crypto;
using CalmeMex.EntraDirectory.Sync.WindowsService.CloudDirectoryModels;
using CalmeMex.EntraDirectory.Sync.WindowsService.Exceptions;
using CalmeMex.EntraDirectory.Sync.WindowsService.Jobs;
using CalmeMex.Logging;
using CalmeMex.Windows.Native;
using Polly;
using Polly.Fallback;
using Polly.Retry;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CalmeMex.EntraDirectory.Sync.WindowsService.Helpers
{
    public class ServiceContext
    {
        /// <summary>
        /// Lazy's default mode creates the instance once even when threads race on the first call
        /// to Current.
        /// </summary>
        private static readonly Lazy<ServiceContext> _singletonInstance = new Lazy<ServiceContext>(() => new ServiceContext());
        public static ServiceContext Current => _singletonInstance.Value;

        public volatile Thread MessageQueueListenerThread;
        public BatchQueueProcessor MessageQueueListenerWorkItem;

        public BatchManager Batch { get; private set; }

        public EdsSettings EdsSettings { get; set; }

        public bool UserIsDomainAdmin { get; set; }

        public TimeSpan ClientServerTimeDifference { get; set; }

        public bool ConfigurationValid { get; set; }

        public bool WebAppReached { get; set; }

        public Guid AdcIdentifier { get; set; }

        public string AdcVersion { get; set; }

        public CalmeMex.ActiveDirectory.Comet.EitherEnd.SupportedFeatures SupportedFeatures => CalmeMex.ActiveDirectory.Comet.EitherEnd.SupportedFeatures.FullSync | CalmeMex.ActiveDirectory.Comet.EitherEnd.SupportedFeatures.Encryption;

        /// <summary>
        /// Only asks the work item to stop and does not join the thread, so the listener may still
        /// be running when this returns. When the thread is not alive or no work item is set, it
        /// logs an error instead.
        /// </summary>
        public void StopMessageQueueListenerThread()
        {
            _logger.Trace("Stopping Message queue listener thread");
            if((MessageQueueListenerThread?.IsAlive ?? false) && MessageQueueListenerWorkItem != null)
            {
                MessageQueueListenerWorkItem.StopListening();
            }
            else
            {
                _logger.Error("Message queue listener thread prematurely stopped or listener instance unexpectedly null");
            }
        }

        public Thread DomainListenerThread { get; set; }

        public bool PerformingFullCloudDirectorySync { get; set; }

        public bool PerformingCheckStartFullCloudDirectorySync { get; set; }

        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        #region Sync

        public ServiceContext()
        {
            Batch = new BatchManager();
            RefreshAdcSettings();
        }

        public void RefreshAdcSettings()
        {
            this.EdsSettings = EdsSettingsHelper.GetEdsSettings();
        }

        /// <summary>
        /// Returns at once. The task is not kept, so the caller gets no signal when the sync
        /// finishes or fails.
        /// </summary>
        public void DoFullSyncNow()
        {
            Task.Run(() =>
            {
                // Runs in separate thread
                ExecuteFullSync();
            });
        }

        /// <summary>
        /// Blocks its worker thread on Wait until the policy finishes, so the sync control is
        /// disposed only after any fallback EndSync has run. Exceptions other than
        /// SyncStuckException pass through both policies and are rethrown by Wait inside an
        /// AggregateException.
        /// </summary>
        private void ExecuteFullSync()
        {
            const int retries = 3;
            using (var syncControl = new FullCloudDirectorySyncControl())
            {
                var retryPolicy = CreateRetryPolicyFor<SyncStuckException>(retries);
                var fallbackPolicy = CreateFallbackPolicyFor<SyncStuckException>(syncControl, retries);
                // Fallback wraps retry: the first attempt plus three retries run, and the fallback
                // runs only when the fourth attempt also throws SyncStuckException.
                var policy = fallbackPolicy.WrapAsync(retryPolicy);
                policy.ExecuteAsync(async () =>
                {
                    await syncControl.DoFullEntraSync();
                }).Wait();
            }
        }

        /// <summary>
        /// Waits a fixed 5 s before every retry, whatever the attempt number. The callback logs the
        /// failure and clears PerformingFullCloudDirectorySync before that wait.
        /// </summary>
        private static AsyncRetryPolicy CreateRetryPolicyFor<TException>(int retries)
            where TException : Exception
        {
            return Policy
                .Handle<TException>()
                .WaitAndRetryAsync(retries, x => TimeSpan.FromSeconds(5),
                    (ex, timeSpan, retry, ctx) =>
                    {
                        _logger.Error(
                            "Sync error. Error details: " + ex.GetType().Name + ", " + ex.Message + ", " +
                            ex.StackTrace);
                        _logger.Trace($"Sync attempt #{retry} failed. Waiting {timeSpan.TotalSeconds} seconds before retrying sync.");
                        Current.PerformingFullCloudDirectorySync = false;
                    });
        }
        private static AsyncFallbackPolicy CreateFallbackPolicyFor<TException>(FullCloudDirectorySyncControl syncControl,
            int retries) where TException : Exception
        {
            return Policy.Handle<TException>()
                .FallbackAsync(async ctx =>
                {
                    // retries is captured by the lambda, so with 3 configured, ++retries logs 4,
                    // which matches the total number of attempts.
                    _logger.Error($"Sync failed {++retries} times. Abandoning sync. No items will be deleted.");
                    Current.PerformingFullCloudDirectorySync = false;
                    await syncControl.EndSync(new List<string>()); // Don't kill any ADOs.
                });
        }

        #endregion
    }
}
