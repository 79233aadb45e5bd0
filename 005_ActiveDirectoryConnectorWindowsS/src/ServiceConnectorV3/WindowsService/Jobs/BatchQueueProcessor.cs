/*
 * Drains a shared queue of directory-object batches and posts each batch to the API on a timed
 * loop. StartListening runs until StopListening or Dispose clears the volatile flag, and sleeps
 * between passes. Each pass dequeues at most one batch and lists it as in progress while it is
 * posted. The batch's objects are split by type into one sync payload. A failed post is retried
 * once after a longer wait. Failures set ErrorReturnedFromBatch on the shared batch state, and the
 * batch is cleared and disposed whatever the outcome.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CalmeMex.ActiveDirectory.Connector.WindowsService.AD;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.ActiveDirectory.Dto;
using CalmeMex.ActiveDirectory.Payloads;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Windows.Native;
using Settings = CalmeMex.ActiveDirectory.Connector.WindowsService.Properties.Settings;

// ReSharper disable LocalizableElement
namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Jobs
{
    public class BatchQueueProcessor : IDisposable
    {
        static readonly ILogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        /// Volatile so that a write made on another thread is seen by the loop. The loop checks it
        /// only between passes, so it stops after the current pass and sleep finish.
        /// </summary>
        private volatile bool _eventLoopRunning;

        /// <summary>
        /// Makes repeated Dispose calls do nothing after the first.
        /// </summary>
        private bool disposedValue;

        public void StopListening()
        {
            _eventLoopRunning = false;
        }

        /// <summary>
        /// Main event loop for queue processor
        /// </summary>
        public void StartListening()
        {
            _logger.Trace("Event loop started");

            // For example, a setting of 5 gives 5000 ms. Because each pass handles at most one
            // batch, batches are sent no faster than one per interval.
            var loopTimeMs = Settings.Default.BatchSubmissionFrequencySeconds * 1000;

            _eventLoopRunning = true;

            while (_eventLoopRunning)
            {
                // Batches still in the queue wait for later passes.
                ProcessQueues();

                System.Threading.Thread.Sleep(loopTimeMs);
            }

            _logger.Trace("Event loop stopped");
        }

        private void ProcessQueues()
        {
            // Check batches
            if (ServiceContext.Current.Batch.BatchQueue.TryDequeue(out var itemFromQueue))
            {
                try
                {
                    // ProcessBatch's finally removes it again, so the batch stays listed only
                    // while it is being posted.
                    ServiceContext.Current.Batch.BatchesBeingProcessed.Add(itemFromQueue);

                    ProcessBatch(itemFromQueue);
                }

                finally
                {
                    // Runs whatever ProcessBatch does, so a failed batch is not put back in the
                    // queue and its objects are dropped.
                    itemFromQueue.BatchedObjects.Clear();
                    itemFromQueue.Dispose();
                }
            }
        }

        private void ProcessBatch(AdObjectBatch batchToProcess)
        {
            try
            {
                _logger.Trace($"Processing a batch of {batchToProcess.Count} items");

                // A null entry fails the AdUserDto test and reaches the else branch, which logs a
                // placeholder line. Users also log their Enabled state.
                foreach (var d in batchToProcess.BatchedObjects)
                {
                    if (d is AdUserDto user)
                        _logger.Trace($":: {d.GetType().Name} \t {d.DistinguishedName}" +
                            $" \tDeleted {d.IsDeleted} \tEnabled {user.Enabled}" +
                            $" \t {d.Guid}");
                    else
                        _logger.Trace(d == null
                            ? $":: xx Batch object is null"
                            : $":: {d.GetType().Name} \t {d.DistinguishedName}" +
                            $" \tDeleted {d.IsDeleted}" +
                            $" \t {d.Guid}");
                }

                // Build the over-arching parameters.
                var parameters = new DeviceRequestParametersV3<AdObjectSyncRequestPayload>
                {
                    AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier,
                    AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,

                    Payload = new AdObjectSyncRequestPayload
                    {
                        AccountDirectoryId =
                        ServiceContext.Current.AdcSettings.AccountDirectoryId,

                        UploadUserAttributeChanges =
                        ServiceContext.Current.AdcSettings.UploadUserAttributeChanges,

                        AdOuObjects = batchToProcess.BatchedObjects.OfType<AdOuDto>().ToList(),

                        AdGroupObjects = batchToProcess.BatchedObjects.OfType<AdGroupDto>()    // ONLY Groups
                            .ToList(),

                        AdUserObjects = batchToProcess.BatchedObjects.OfType<AdUserDto>()      // ONLY Users
                            .ToList(),

                        AdDeletedObjects = batchToProcess.BatchedObjects.OfType<AdDeletedObjectDto>()
                            .ToList(),

                        CanRetry = true,
                    }
                };

                // The payload above sorts objects with OfType, which leaves out nulls and any type
                // other than the four DTO types.
                var client = new ApiClient2(
                   new Uri(Settings.Default.ApiServer), false);

                // Task.Run with .Result blocks this loop thread until the post completes. An
                // exception from the post comes out wrapped in an AggregateException and is
                // handled by the catch below.
                ApiBaseResponse result = System.Threading.Tasks.Task.Run(() =>
                    client.PostAsync<DeviceRequestParametersV3<AdObjectSyncRequestPayload>, ApiBaseResponse>(
                        "/api/v3/ad/CUD_AdObjectsWithoutCacheTable", parameters)).Result;

                if (!result.Successful)
                {
                    // The API key is read from the settings again before the retry, so a key
                    // changed since the first attempt is used.
                    parameters.AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey;

                    // Wait a while then try again
                    System.Threading.Thread.Sleep(
                        TimeSpan.FromSeconds(Settings.Default.BatchSubmissionFrequencySeconds * 10));

                    // This is the second and last attempt. The wait before it is ten times the
                    // loop interval, for example 50 s for a setting of 5. No other batch is
                    // dequeued during that wait.
                    result = System.Threading.Tasks.Task.Run(() =>
                        client.PostAsync<DeviceRequestParametersV3<AdObjectSyncRequestPayload>, ApiBaseResponse>(
                            "/api/v3/ad/CUD_AdObjectsWithoutCacheTable", parameters)).Result;
                }

                if (result.Successful)
                {
                    _logger.Trace("Batch finished OK.");
                }
                else
                {
                    _logger.Error("Batch failed after 2 attempts, moving onto next batch.");

                    parameters.AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey;

                    // Create a link failure notification for next time
                    parameters.Payload = new AdObjectSyncRequestPayload
                    {
                        AccountDirectoryId =
                        ServiceContext.Current.AdcSettings.AccountDirectoryId
                    };

                    // The failure is reported only through this shared flag; the batch itself is
                    // not kept for resending.
                    ServiceContext.Current.Batch.ErrorReturnedFromBatch = true;
                }
            }
            catch (Exception ex)
            {
                // Catching everything here keeps the loop alive. Errors from building the payload,
                // from the client or from the post are reported through the same flag.
                ServiceContext.Current.Batch.ErrorReturnedFromBatch = true;
                _logger.Error(ex, "Error in ProcessBatch");
            }
            finally
            {
                // Runs on every path, including after an exception, so the batch never stays in
                // the in-progress list.
                if (ServiceContext.Current.Batch.BatchesBeingProcessed.Contains(batchToProcess))
                {
                    ServiceContext.Current.Batch.BatchesBeingProcessed.Remove(batchToProcess);
                }
            }

        }

        /// <summary>
        /// Disposing only stops the loop. The loop thread exits after its current pass and sleep,
        /// not immediately.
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
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(true);
        }
    }
}
