using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalmeMex.EntraDirectory.Sync.WindowsService.Exceptions;
using CalmeMex.EntraDirectory.Sync.WindowsService.Helpers;
using CalmeMex.EntraDirectory.Sync.WindowsService.Properties;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.ApiPayloads;
using CalmeMex.Model.Common.Dto;
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.EntraDirectory.Sync.WindowsService.CloudDirectoryModels
{
    /// <summary>
    /// One full sync of the Entra directory to the CalmeMex API (the twin of 005's FullAdSyncControl): FullSyncStart, which answers with
    /// the GUIDs the cloud holds for the directory; EntraSync's walk of the query filters into batches, which BatchQueueProcessor uploads;
    /// then FullSyncEnd with the GUIDs that Entra no longer has. A walk that fails, or a batch the API would not take, ends in a
    /// SyncStuckException for ServiceContext's retry and fallback policies.
    /// </summary>
    public class FullCloudDirectorySyncControl : IDisposable
    {
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        private readonly ApiClient2 _apiClient = new ApiClient2(new Uri(Settings.Default.ApiServer), false);

        public async Task DoFullEntraSync()
        {
            lock (ServiceContext.Current)
            {
                if (ServiceContext.Current.PerformingFullCloudDirectorySync)
                {
                    _logger.Trace("A full Entra sync is already in progress, skipping.");
                    return;
                }

                ServiceContext.Current.PerformingFullCloudDirectorySync = true;
            }

            List<string> guidsToDelete;
            try
            {
                var existingGuids = await SendStartBatchMessageAsync().ConfigureAwait(false);
                if (existingGuids == null)
                {
                    ServiceContext.Current.PerformingFullCloudDirectorySync = false;
                    return;
                }

                ServiceContext.Current.Batch.ErrorReturnedFromBatch = false;

                guidsToDelete = await EntraSync.Sync(ServiceContext.Current.EdsSettings, _logger, existingGuids).ConfigureAwait(false);

                ServiceContext.Current.Batch.FlushCurrentBatch(); // send the last batch, however small

                _logger.Trace("Waiting for batches to complete.");
                while (!ServiceContext.Current.Batch.BatchesAreComplete)
                {
                    await Task.Delay(200).ConfigureAwait(false);
                }
                _logger.Trace("All batches complete.");
            }
            catch (Exception ex)
            {
                throw new SyncStuckException($"{ex.GetType().Name}: {ex.Message}"); // the retry policy releases PerformingFullCloudDirectorySync
            }

            if (ServiceContext.Current.Batch.ErrorReturnedFromBatch)
            {
                throw new SyncStuckException("The API did not take a batch of the full sync.");
            }

            await EndSync(guidsToDelete).ConfigureAwait(false);
        }

        /// <summary>
        /// Tells the API the sync has ended, with the objects (by GUID) that are to be deleted; releases PerformingFullCloudDirectorySync
        /// </summary>
        public async Task EndSync(List<string> guidsToDelete)
        {
            try
            {
                var requestParameters = new DeviceRequestParametersV3<CloudDirectorySyncRequestPayload>
                {
                    AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier,
                    AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                    Payload = new CloudDirectorySyncRequestPayload
                    {
                        CloudDirectoryId = ServiceContext.Current.EdsSettings.CloudDirectoryId,
                        CloudDeletedObjects = guidsToDelete.Select(guid => new AdDeletedObjectDto { Guid = guid, IsDeleted = true }).ToList()
                    }
                };

                var response = await _apiClient.PostAsync<DeviceRequestParametersV3<CloudDirectorySyncRequestPayload>, ApiBaseResponse>(
                    "/api/v3/CloudDirectory/FullSyncEnd", requestParameters).ConfigureAwait(false);

                if (response.Successful)
                {
                    _logger.Info($"Batch sync completed successfully; {guidsToDelete.Count} object(s) to be deleted.");
                }
                else
                {
                    _logger.Error($"Error in finalising batch sync.\r\n{response.AllErrorText}");
                }
            }
            finally
            {
                ServiceContext.Current.PerformingFullCloudDirectorySync = false;
            }
        }

        /// <summary>
        /// Asks the API whether a sync may start; if so, the GUIDs of the users and groups it holds for the directory, else null
        /// </summary>
        private async Task<List<string>> SendStartBatchMessageAsync()
        {
            var requestParameters = new DeviceRequestParametersV3<CloudDirectorySyncRequestPayload>
            {
                AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier,
                AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                Payload = new CloudDirectorySyncRequestPayload
                {
                    CloudDirectoryId = ServiceContext.Current.EdsSettings.CloudDirectoryId
                }
            };

            var response = await _apiClient.PostAsync<DeviceRequestParametersV3<CloudDirectorySyncRequestPayload>, ApiBaseResponse<List<string>>>(
                "/api/v3/CloudDirectory/FullSyncStart", requestParameters).ConfigureAwait(false);

            if (!response.Successful)
            {
                _logger.Error($"Error in starting batch sync.\r\n{response.AllErrorText}");
                return null;
            }

            var mayContinue = response.ResultStatus == 1;
            _logger.Info($"A batch sync {(mayContinue ? "can" : "cannot")} be started.");
            return mayContinue ? response.Payload ?? new List<string>() : null;
        }

        public void Dispose()
        {
        }
    }
}
