using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Exceptions;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Properties;
using CalmeMex.ActiveDirectory.Dto;
using CalmeMex.ActiveDirectory.Payloads;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.AD
{
    /// <summary>
    /// One full sync of the domain to the CalmeMex API (the newer form of AdQuery): FullSyncStart, the scan of the filtered trees
    /// into batches, which BatchQueueProcessor uploads, then FullSyncEnd. A scan that fails, or a batch the API would not take,
    /// ends in a CustomADCException for ServiceContext's retry and fallback policies.
    /// </summary>
    public class FullAdSyncControl : IDisposable
    {
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        private readonly ApiClient2 _apiClient = new ApiClient2(new Uri(Settings.Default.ApiServer), false);

        public async Task DoFullAdSync()
        {
            lock (ServiceContext.Current)
            {
                if (ServiceContext.Current.PerformingFullAdSync)
                {
                    _logger.Trace("A full AD sync is already in progress, skipping.");
                    return;
                }

                ServiceContext.Current.PerformingFullAdSync = true;
            }

            try
            {
                if (!await SendStartBatchMessageAsync().ConfigureAwait(false))
                {
                    ServiceContext.Current.PerformingFullAdSync = false;
                    return;
                }

                ServiceContext.Current.HasSyncBeenAbandoned = false;
                ServiceContext.Current.Batch.ErrorReturnedFromBatch = false;

                var adcSettings = ServiceContext.Current.AdcSettings;
                _logger.Trace($"Processing AD Query: {adcSettings.FilterQuery}");
                DirectoryTreeWalker.FullScanOfDomain(adcSettings);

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
                throw new CustomADCException(ex); // the retry policy releases PerformingFullAdSync
            }

            if (ServiceContext.Current.Batch.ErrorReturnedFromBatch)
            {
                throw new CustomADCException(new InvalidOperationException("The API did not take a batch of the full sync."));
            }

            await EndSync(new List<string>()).ConfigureAwait(false);
        }

        /// <summary>
        /// Tells the API the sync has ended, with the objects (by GUID) that are to be deleted; releases PerformingFullAdSync
        /// </summary>
        public async Task EndSync(List<string> guidsToDelete)
        {
            try
            {
                var requestParameters = new DeviceRequestParametersV3<AdObjectSyncRequestPayload>
                {
                    AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier,
                    AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                    Payload = new AdObjectSyncRequestPayload
                    {
                        AccountDirectoryId = ServiceContext.Current.AdcSettings.AccountDirectoryId,
                        AdDeletedObjects = guidsToDelete.Select(guid => new AdDeletedObjectDto { Guid = guid, IsDeleted = true }).ToList()
                    }
                };

                var response = await _apiClient.PostAsync<DeviceRequestParametersV3<AdObjectSyncRequestPayload>, ApiBaseResponse>(
                    "/api/v3/ad/FullSyncEnd", requestParameters).ConfigureAwait(false);

                if (response.Successful)
                {
                    _logger.Info("Batch sync completed successfully");
                }
                else
                {
                    _logger.Error($"Error in finalising batch sync.\r\n{response.AllErrorText}");
                }
            }
            finally
            {
                ServiceContext.Current.PerformingFullAdSync = false;
            }
        }

        private async Task<bool> SendStartBatchMessageAsync()
        {
            var requestParameters = new DeviceRequestParametersV3<AdObjectSyncRequestPayload>
            {
                AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier,
                AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                Payload = new AdObjectSyncRequestPayload
                {
                    AccountDirectoryId = ServiceContext.Current.AdcSettings.AccountDirectoryId
                }
            };

            var response = await _apiClient.PostAsync<DeviceRequestParametersV3<AdObjectSyncRequestPayload>, ApiBaseResponse>(
                "/api/v3/ad/FullSyncStart", requestParameters).ConfigureAwait(false);

            if (!response.Successful)
            {
                _logger.Error($"Error in starting batch sync.\r\n{response.AllErrorText}");
                return false;
            }

            var mayContinue = response.ResultStatus == 1;
            _logger.Info($"A batch sync {(mayContinue ? "can" : "cannot")} be started.");
            return mayContinue;
        }

        public void Dispose()
        {
        }
    }
}
