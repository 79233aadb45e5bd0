/*
 * Runs a full Active Directory sync as a bracketed batch. It claims a shared in-progress flag,
 * asks the API server for permission with a start message, scans the domain using the configured
 * filter, then flushes and waits on the shared batch queue before sending an end message. The flag
 * on ServiceContext.Current keeps a second call from starting while one is running. The end
 * message is sent only when the start call returned permission.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Quartz;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Properties;
using CalmeMex.ActiveDirectory.Payloads;
using CalmeMex.Logging;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.WebClient;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.AD
{
    public class AdQuery
    {
        private static readonly ILogger _logger;



        /// <summary>
        /// Builds the logger once for the type: desktop logging is always used, with syslog added
        /// when SyslogLogger.Instance exists.
        /// </summary>
        static AdQuery()
        {
            if (SyslogLogger.Instance != null)
            {
                _logger = new MultipleLogger(new EnhancedDesktopLogger(), SyslogLogger.Instance);
            }
            else
            {
                _logger = new EnhancedDesktopLogger();
            }
        }



   


        public async Task DoFullAdSync()
        {
           
            // Checking and setting the flag inside one lock on the shared context means two
            // callers cannot both see false and both begin a sync.
            lock (ServiceContext.Current)
            {

                if (ServiceContext.Current.PerformingFullAdSync)
                {
                    _logger.Trace("A full AD sync is already in progress, skipping.");
                    return;
                }
                
                ServiceContext.Current.PerformingFullAdSync = true;

            }

            

            var started = false;

            try
            {

                var ok = await SendStartBatchMessageAsync().ConfigureAwait(true);
                // Recorded so the finally block knows whether the server accepted a start and
                // should therefore receive an end message.
                started = ok;

                if (! ok)
                {
                    // The flag is reset here because this early return skips the reset at the end
                    // of the method. The finally block still flushes and waits on batches, but it
                    // sends no end message because started is false.
                    ServiceContext.Current.PerformingFullAdSync = false;
                    return;
                }


                var adcSettings = AdcSettingsHelper.GetAdcSettings();





                    _logger.Trace($"Processing AD Query: {adcSettings.FilterQuery}");




                    // If the scan throws, the catch logs the error and the finally block still
                    // flushes pending items and closes the batch.
                    DirectoryTreeWalker.FullScanOfDomain(adcSettings);
                }


               
           
            catch (Exception ex)
            {

                _logger.Error(ex, "Error running full AD scan.");



            }
            finally
            {

                ServiceContext.Current.Batch.FlushCurrentBatch(); // force send any ready items that were not big enough to force a batch delivery

                _logger.Trace("Waiting for batches to complete.");

                // Blocks the thread, polling every 200 ms; the loop ends only when
                // BatchesAreComplete becomes true.
                while (!ServiceContext.Current.Batch.BatchesAreComplete)
                {
                    Thread.Sleep(200);
                }

                _logger.Trace("All batches complete.");

                if (started)
                {
                    await SendFinishedBatchMessageAsync().ConfigureAwait(true);
                }

            }





            // Cleared only after the end message, so a new sync cannot begin while batches from
            // this one are still being delivered.
            ServiceContext.Current.PerformingFullAdSync = false;
        }

        /// <summary>
        /// Posts the end message with the same account credentials and directory id as the start
        /// message. An unsuccessful response is logged rather than thrown, so DoFullAdSync still
        /// clears its flag.
        /// </summary>
        private async Task SendFinishedBatchMessageAsync()
        {
            var requestParameters = new DeviceRequestParametersV3<AdObjectSyncRequestPayload>()
            {
                
                AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier,
                AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                Payload = new AdObjectSyncRequestPayload()
                {
                    AccountDirectoryId = ServiceContext.Current.AdcSettings.AccountDirectoryId
                }
            };

            var apiClient = new ApiClient2<ApiBaseResponse>(new Uri(ServiceContext.Current.AdcSettings.ApiServer));

            var response = await apiClient.PostAsync<DeviceRequestParametersV3<AdObjectSyncRequestPayload>>("/api/v3/ad/FullSyncEnd", requestParameters)
                .ConfigureAwait(true);

            if (response.Successful)
            {
                _logger.Info("Batch sync completed successfully");
            }
            else
            {
                _logger.Error($"Error in finalising batch sync.\r\n{response.AllErrorText}");
            }

        }

        private async Task<bool> SendStartBatchMessageAsync()
        {
           
            var requestParameters = new DeviceRequestParametersV3<AdObjectSyncRequestPayload>()
            {
                
                AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier,
                AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                Payload = new AdObjectSyncRequestPayload()
                {
                    AccountDirectoryId = ServiceContext.Current.AdcSettings.AccountDirectoryId
                }
            };

            var apiClient = new ApiClient2<ApiBaseResponse>(new Uri(ServiceContext.Current.AdcSettings.ApiServer));

            var response = await apiClient.PostAsync<DeviceRequestParametersV3<AdObjectSyncRequestPayload>>("/api/v3/ad/FullSyncStart", requestParameters)
                .ConfigureAwait(true);


            if (!response.Successful)
            {

                _logger.Error($"Error in starting batch sync.\r\n{response.AllErrorText}");
                return false;

               
            }

            // Permission is granted only when ResultStatus equals 1. Any other value, such as 0,
            // logs "cannot" and makes DoFullAdSync stop without scanning.
            var mayContinue = response.ResultStatus == 1;

            _logger.Info($"A batch sync {(mayContinue ? "can":"cannot")} be started.");

            return mayContinue;



        }

       
    }


}
