/*
 * Runs a polling loop that takes at most one AD object batch per interval from the shared queue in
 * ServiceContext and sends it to the API on a background task. Each sent batch is recorded as in
 * progress, its objects are logged, and they are split by runtime type into a sync payload along
 * with the account settings. The batch is removed from the in-progress list whatever the outcome.
 * StartListening blocks its calling thread until StopListening or Dispose clears the loop flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalmeMex.ActiveDirectory.Connector.WindowsService.AD;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Properties;
using CalmeMex.ActiveDirectory.Dto;
using CalmeMex.ActiveDirectory.Payloads;
using CalmeMex.Logging;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.WebClient;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Jobs
{
    public class BatchQueueWorkItem:IDisposable
    {
        /// <summary>
        /// Chosen once in the static constructor and shared by every instance.
        /// </summary>
        private static readonly ILogger _logger;
        /// <summary>
        /// Volatile so that the looping thread sees the flag when another thread clears it.
        /// </summary>
        volatile bool _eventLoopRunning;
       

        
        /// <summary>
        /// When SyslogLogger.Instance exists, the logger writes to both the desktop logger and
        /// syslog; otherwise it writes to the desktop logger only.
        /// </summary>
        static BatchQueueWorkItem()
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

        public void StopListening()
        {
            _eventLoopRunning = false;
        }

        public void StartListening()
        {
            _logger.Trace("Event loop started");

            // The setting is converted to milliseconds for Thread.Sleep; for example, 30 becomes
            // 30000.
            var frequency = Settings.Default.BatchSubmissionFrequencySeconds*1000;

            _eventLoopRunning = true;
            // The flag is checked only between sleeps, so stopping can take up to one full
            // interval to be noticed.
            while (_eventLoopRunning)
            {


                // Only one batch starts per pass, so with five queued batches the last one starts
                // four intervals after the first.
                ProcessQueues();


                Thread.Sleep(frequency);

            }


            _logger.Trace("Event loop stopped");
        }

        private void ProcessQueues()
        {

            AdObjectBatch batchToProcess;

            // When the queue is empty, nothing happens until the next pass.
            if (ServiceContext.Current.Batch.BatchQueue.TryDequeue(out batchToProcess))

            {
                // The batch is tracked before its task starts, and ProcessBatch's finally block
                // removes it.
                ServiceContext.Current.Batch.BatchesBeingProcessed.Add(batchToProcess);

                // launch that batch

                Task.Run(() => ProcessBatch(batchToProcess));

            }
        }

        private async Task ProcessBatch(AdObjectBatch batchToProcess)
        {
            try
            {
                _logger.Trace($"Processing a batch of {batchToProcess.Count} items");
                foreach (var o in batchToProcess.BatchedObjects)
                {
                    var user = o as AdUserDto;
                    if (user!=null)
                        _logger.Trace($":: {o.GetType().Name} \t {o.DistinguishedName} \tDeleted {o.IsDeleted} \tEnabled {user.Enabled} \t {o.Guid}");
                    else
                    {
                        // Null entries are logged here; the OfType filters below drop them from
                        // the payload.
                        if (o == null)
                            _logger.Trace(":: xx Batch object is null");

                        else
                        {

                            _logger.Trace($":: {o.GetType().Name} \t {o.DistinguishedName} \tDeleted {o.IsDeleted} \t {o.Guid}");

                        }
                    }
                }


                // OfType selects entries by runtime type, so any object that is not one of these
                // four DTO types is not sent.
                var requestParameters = new DeviceRequestParametersV3<AdObjectSyncRequestPayload>()
                {
                   
                    AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier,
                    AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                    Payload = new AdObjectSyncRequestPayload()
                    {
                       
                        AccountDirectoryId = ServiceContext.Current.AdcSettings.AccountDirectoryId,
                        UploadUserAttributeChanges = ServiceContext.Current.AdcSettings.UploadUserAttributeChanges,
                        AdOuObjects = batchToProcess.BatchedObjects.OfType<AdOuDto>().ToList(),
                        AdGroupObjects = batchToProcess.BatchedObjects.OfType<AdGroupDto>().ToList(),
                        AdUserObjects = batchToProcess.BatchedObjects.OfType<AdUserDto>().ToList(),
                        AdDeletedObjects = batchToProcess.BatchedObjects.OfType<AdDeletedObjectDto>().ToList()
                    }
                };


                var apiClient =
                    new ApiClient2<ApiBaseResponse>(new Uri(ServiceContext.Current.AdcSettings.ApiServer));

                // Only the outcome is logged; the batch is not put back in the queue.
                var answer = await apiClient.PostAsync("/api/v3/ad/CUD_AdObjects", requestParameters)
                    .ConfigureAwait(continueOnCapturedContext: true);

                if (answer.Successful)
                {

                    _logger.Trace("Batch finished ok");
                }
                else
                {

                    _logger.Error(answer.Result + "\r\n" + answer.AllErrorText);
                }


            }
            catch (Exception ex)
            {
                // Exceptions stop here, so the background task ends normally and the batch is not
                // retried.
                _logger.Error(ex, "Error in ProcessBatch");
            }
            finally
            {
                // Runs on success, on an API failure and on an exception alike.
                if (ServiceContext.Current.Batch.BatchesBeingProcessed.Contains(batchToProcess))
                    ServiceContext.Current.Batch.BatchesBeingProcessed.Remove(batchToProcess);

            }

        }



        /// <summary>
        /// Dispose only stops the loop, the same as StopListening.
        /// </summary>
        public void Dispose()
        {
            _logger.Trace($"In Manage listener dispose, loop running is {_eventLoopRunning}");
            _eventLoopRunning = false;
        }

    }
}
