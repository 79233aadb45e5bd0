using CalmeMex.ActiveDirectory.Connector.WindowsService.AD;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Exceptions;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Jobs;
using CalmeMex.Logging;
using CalmeMex.Windows.Native;
using Polly;
using Polly.Fallback;
using Polly.Retry;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers
{
    public class ServiceContext
    {
        private static readonly Lazy<ServiceContext> _singletonInstance = new Lazy<ServiceContext>(() => new ServiceContext());
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        public static ServiceContext Current
        {
            get { return _singletonInstance.Value; }
        }

        public volatile Thread MessageQueueListenerThread = null;
        public BatchQueueProcessor MessageQueueListenerWorkItem = null;

        /// <summary>
        /// batch manager for accepting user attribute updates from the API server and uploading to AD
        /// </summary>
        public BatchManager Batch { get; private set; }

        public AdcSettings AdcSettings { get; set; }

        public bool UserIsDomainAdmin { get; set; }

        public TimeSpan ClientServerTimeDifference { get; set; }

        public bool ConfigurationValid { get; set; }

        public bool HasSyncBeenAbandoned { get; set; }

        public bool WebAppReached { get; set; }

        public Guid AdcIdentifier { get; set; }

        public string AdcVersion { get; set; }

        #region Message listener thread

        public void StopMessageQueueListenerThread()
        {
            _logger.Trace("Stopping Message queue listener thread");

            if ((MessageQueueListenerThread?.IsAlive ?? false) && MessageQueueListenerWorkItem != null)
            {
                MessageQueueListenerWorkItem.StopListening();
            }
            else
            {
                _logger.Error("Message queue listener thread prematurely stopped or listener instance unexpectedly null");
            }
        }

        #endregion //Message listener thread

        #region Domain listener thread

        /// <summary>
        /// listener thread for Domain change memo
        /// </summary>
        public Thread DomainListenerThread { get; set; }

        /// <summary>
        /// Listener for Domain change memos
        /// </summary>
        public DomainChangeWorkItem DomainListener { get; set; }

        public bool PerformingFullAdSync { get; set; }

        public bool PerformingCheckStartFullAdSync { get; set; }

        /// <summary>
        /// Stop the thread which executes the DomainListenerWorkItem
        /// thread should terminate at max one second since listener's Wait method should return
        /// </summary>
        public void StopDomainListenerThread()
        {
            _logger.Trace("Stopping Domain listener thread");
            if (DomainListenerThread == null)
                return; // note if ADC doesn't have a URL for the API we don't even try to create one at all

            if (DomainListenerThread.IsAlive && DomainListener != null)
                DomainListener.StopListening();
            else
                _logger.Error("Domain listener thread prematurely stopped or listener instance unexpectedly null");
        }

        #endregion //Domain listener thread

        public ServiceContext()
        {
            Batch = new BatchManager();
            RefreshAdcSettings();
        }

        /// <summary>
        /// Read AdcSettings from the registry
        /// </summary>
        public void RefreshAdcSettings()
        {
            AdcSettings = AdcSettingsHelper.GetAdcSettings();
            UserIsDomainAdmin = DesktopAdFuncs.UserIsMemberOfGroup(AdcSettings.AdUserName, "Domain Admins");
        }

        /// <summary>
        /// This is the method called from the API server by 'Sync Now'
        /// Start a full sync of users and groups in AD to the API server.
        /// </summary>
        public void DoFullSyncNow()
        {
            Task.Run(() => ExecuteFullSync());
        }

        private void ExecuteFullSync()
        {
            using var adSyncControl = new FullAdSyncControl();
            int retries = 3;
            AsyncRetryPolicy retryPolicy = CreateRetryPolicyFor<CustomADCException>(retries);
            AsyncFallbackPolicy fallbackPolicy = CreateFallbackPolicyFor<CustomADCException>(adSyncControl, retries);

            fallbackPolicy.WrapAsync(retryPolicy).ExecuteAsync(async () => await adSyncControl.DoFullAdSync()).Wait();
        }

        private static AsyncRetryPolicy CreateRetryPolicyFor<TException>(int retries) where TException : Exception
        {
            var retryBackOffDictionary = new Dictionary<int, TimeSpan>() {
                { 1, TimeSpan.FromSeconds(0) }, //no back off before first retry, to facilitate the fallback actions.
                { 2, TimeSpan.FromMinutes(5) },
                { 3, TimeSpan.FromMinutes(15) }
            };

            AsyncRetryPolicy retryPolicy = Policy.Handle<TException>().WaitAndRetryAsync(retries
                , retry => retryBackOffDictionary[retry], (ex, timeSpan, retry, ctx) =>
            {
                _logger.Error("Sync error. Error details: " + ex.InnerException.GetType().Name + ", " + ex.Message + ", " + ex.StackTrace);
                _logger.Trace($"Sync attempt #{retry} failed. Waiting {timeSpan.TotalMinutes} minutes before retrying sync.");

                Current.PerformingFullAdSync = false; //retry and fallback policies require the lock to be released

            });

            return retryPolicy;
        }

        private static AsyncFallbackPolicy CreateFallbackPolicyFor<TException>(FullAdSyncControl adSyncControl, int retries)
            where TException : Exception
        {
            AsyncFallbackPolicy fallbackPolicy = Policy.Handle<TException>().FallbackAsync(async ctx =>
            {
                _logger.Error($"Sync failed {++retries} times. Abandoning sync. No items will be deleted.");
                Current.HasSyncBeenAbandoned = true;
                await adSyncControl.EndSync(new List<string>());
            });

            return fallbackPolicy;
        }
    }
}
