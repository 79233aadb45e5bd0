/*
 * Empties the shared batch queue in a loop, sending one batch per pass to the cloud directory sync
 * API. StartListening blocks its calling thread. It calls ProcessQueues and then sleeps for the
 * configured number of seconds, until StopListening or Dispose clears the running flag. While a
 * batch is in progress it is listed in the context's BatchesBeingProcessed. ProcessBatch logs the
 * batch's objects, splits them by type into the request payload and posts it, retrying once after
 * a longer wait. Afterwards the batch is cleared and disposed, and a failure sets
 * ErrorReturnedFromBatch on the shared batch state.
 */
using System;
using System.Linq;
using System.Threading;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.ApiPayloads;
using CalmeMex.Model.Common.Dto;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.EntraDirectory.Sync.WindowsService.CloudDirectoryModels;
using CalmeMex.EntraDirectory.Sync.WindowsService.Helpers;
using CalmeMex.Logging;
using CalmeMex.Windows.Native;

namespace CalmeMex.EntraDirectory.Sync.WindowsService.Jobs
{
    public class BatchQueueProcessor : IDisposable
    {
        private static readonly ILogger _logger = new EnhancedDesktopLogger();
        
        /// <summary>
        /// Volatile so that a clear made on another thread by StopListening or Dispose is seen by
        /// the loop at its next check.
        /// </summary>
        private volatile bool _eventLoopRunning;
        // Flag: Has Dispose already been called?
        bool disposedValue;

        public BatchQueueProcessor()
        {
        }

        /// <summary>
        /// Only clears the flag, so the loop ends after the pass and sleep already in progress; a
        /// stop can take up to one full interval.
        /// </summary>
        public void StopListening()
        {
            _eventLoopRunning = false;
        }


        public void StartListening()
        {
            _logger.Trace("Event loop started");
                
            // A setting of 5 gives a 5000 ms sleep, and each pass handles at most one batch, so a
            // backlog drains at one batch per interval plus send time.
            var timeBetweenRunsSeconds = Properties.Settings.Default.BatchSubmissionFrequencySeconds;
            var timeBetweenRunsMilliseconds = timeBetweenRunsSeconds * 1000;
            _eventLoopRunning = true;
            while (_eventLoopRunning)
            {
                ProcessQueues();

                Thread.Sleep(timeBetweenRunsMilliseconds);
            }

            _logger.Trace("Event loop stopped");
        }


        private void ProcessQueues()
        {
            // TryDequeue returns false on an empty queue, so an idle pass does nothing.
            if (ServiceContext.Current.Batch.BatchQueue.TryDequeue(out AdObjectBatch batchToProcess))
            {
                try
                {
                    ServiceContext.Current.Batch.BatchesBeingProcessed.Add(batchToProcess);
                    ProcessBatch(batchToProcess);
                }
                finally
                {
                    // Runs whether or not the send succeeded, so a failed batch's objects are
                    // discarded here rather than kept for a later pass.
                    batchToProcess.BatchedObjects.Clear();
                    batchToProcess.Dispose();
                }

            }
        }


        /// <summary>
        /// No exception escapes this method: any failure, including one thrown by the post and
        /// surfaced through Result, is logged and sets ErrorReturnedFromBatch.
        /// </summary>
        private void ProcessBatch(AdObjectBatch batchToProcess)
        {
            try
            {
                _logger.Info($"Processing a batch of {batchToProcess.Count} items");

                foreach (var item in batchToProcess.BatchedObjects)
                {
                    if (item is AdUserDto cu)
                    {
                        _logger.Info($":: EntraUserDto \t {cu.DisplayName} \tDeleted {item.IsDeleted} \tEnabled {cu.Enabled} \t {item.Guid}");
                    }
                    else
                    {
                        // Null entries are only logged; the OfType filters below skip them, so
                        // they never reach the payload.
                        _logger.Info(item == null
                            ? $":: Batch object is null"
                            : $":: EntraObjectDto \t {item.Name} \tDeleted {item.IsDeleted} \t {item.Guid}");
                    }

                }

                var parameters = new DeviceRequestParametersV3<CloudDirectorySyncRequestPayload>()
                {
                    AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier,
                    AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                    Payload = new CloudDirectorySyncRequestPayload()
                    {
                        CloudDirectoryId = ServiceContext.Current.EdsSettings.CloudDirectoryId,
                        UploadUserAttributeChanges = ServiceContext.Current.EdsSettings.UploadUserAttributeChanges,
                        CloudUserObjects = batchToProcess.BatchedObjects.OfType<AdUserDto>().ToList(),
                        CloudGroupObjects = batchToProcess.BatchedObjects.OfType<AdGroupDto>().ToList(),
                        CloudOrgObjects = batchToProcess.BatchedObjects.OfType<AdOuDto>().ToList(),
                        CloudDeletedObjects = batchToProcess.BatchedObjects.OfType<AdDeletedObjectDto>().ToList(),
                        CanRetry =true
                    }
                };

                var client = new ApiClient2(new Uri(Properties.Settings.Default.ApiServer));

                ApiBaseResponse response;

                // Runs the async post on the thread pool and blocks on Result, so the loop waits
                // for each batch to finish before taking the next.
                response = System.Threading.Tasks.Task.Run( () =>
                    client.PostAsync<DeviceRequestParametersV3<CloudDirectorySyncRequestPayload>, ApiBaseResponse>
                        ("/api/v3/CloudDirectory/CUD_CloudUsers", parameters)).Result;

                if (!response.Successful) // first attempt did not complete OK
                {
                    parameters.AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey;
                    // The retry waits ten times the loop interval, for example 50 seconds with a
                    // setting of 5.
                    Thread.Sleep(TimeSpan.FromSeconds(Properties.Settings.Default.BatchSubmissionFrequencySeconds * 10));
                    response = System.Threading.Tasks.Task.Run( () =>
                        client.PostAsync<DeviceRequestParametersV3<CloudDirectorySyncRequestPayload>, ApiBaseResponse>
                            ("/api/v3/CloudDirectory/CUD_CloudUsers", parameters)).Result;
                }

                if (response.Successful)
                {
                    _logger.Info("Batch finished OK.");
                }
                else
                {
                    _logger.Error("Batch failed after 2 attempts, moving onto next batch.");

                    parameters.AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey;
                    parameters.Payload = new CloudDirectorySyncRequestPayload()
                    {
                        CloudDirectoryId =  ServiceContext.Current.EdsSettings.CloudDirectoryId
                    };
                    // This class sets the flag but never resets it.
                    ServiceContext.Current.Batch.ErrorReturnedFromBatch = true;
                }
            }
            catch (Exception x)
            {
                ServiceContext.Current.Batch.ErrorReturnedFromBatch = true;
                _logger.Error(x, $"Error in ProcessBatch");
            }
            finally
            {
                // Removal happens here, before ProcessQueues clears and disposes the batch.
                if (ServiceContext.Current.Batch.BatchesBeingProcessed.Contains(batchToProcess))
                    ServiceContext.Current.Batch.BatchesBeingProcessed.Remove(batchToProcess);
            }

        }

        /// <summary>
        /// Guarded by disposedValue so that a second call does nothing; disposing only stops the
        /// loop.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _logger.Trace($"In Manage listener dispose, loop running is {_eventLoopRunning}");
                    _eventLoopRunning = false;
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

    }

}
