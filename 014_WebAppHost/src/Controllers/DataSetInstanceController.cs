/*
 * Serves an authenticated Web API endpoint that returns the caller's data set instances, grouped,
 * from a local cache. It finds the caller's party by matching the identity's GUID to a party's
 * external GUID. It loads the grouped instances through DataSetInstanceHelper and decrypts the
 * role encryption keys in place before sending them. A disabled cache, an unknown party or a cache
 * that cannot decrypt all give status 200 with an unsuccessful response, and any exception gives
 * status 500.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using CalmeMex.ActiveDirectory.Connector.Host.PersistentData;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.ActiveDirectory.Connector.Host.Controllers
{
    using Crypto = CalmeMex.ActiveDirectory.Connector.Host.PersistentData.Crypto;
    /// <summary>
    /// Together with the Route attribute below, this makes the endpoint path
    /// api/v3/DataSetInstance/GetPartyDataSetInstances3.
    /// </summary>
    [RoutePrefix("api/v3/DataSetInstance")]
    public class DataSetInstanceController : AbstractConfiguredController
    {
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        /// Besides POST, the endpoint also accepts the non-standard FETCH verb, which carries the
        /// parameters in the body.
        /// </summary>
        [AcceptVerbs("FETCH", "POST")]
        [Authorize]
        [Route("GetPartyDataSetInstances3")]
        public HttpResponseMessage GetPartyDataSetInstances3([FromBody] RequestMessageBaseParameters parameters)
        {
            _logger.Debug("Entered GetPartyDataSetInstances3.");
            var response = new ApiBaseResponse<DataSetInstanceListView3Model>();
            // Successful is never set on this path, so the caller gets status 200 with an empty,
            // unsuccessful response.
            if (!LocalCacheEnabled)
            {
                _logger.Debug(
                    "Left GetPartyDataSetInstances3 with a failure response because the cache isn't enabled.");
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
            try
            {
                var user = new UserFromIIdentity(RequestContext.Principal.Identity);
                using (var localCache = new LocalCache())
                {
                    // If several parties share the same external GUID, only the first match is
                    // used.
                    var party = localCache.Parties.FirstOrDefault(o => o.ExternalGUID == user.Guid);
                    // Both checks are needed, because the stored keys come back encrypted and are
                    // only usable after decryption.
                    if (party != null && localCache.CanDecrypt)
                    {
                        _logger.Debug(
                            $"GetPartyDataSetInstances3 found party {party.Name} by external GUID.");
                        response.Payload = new DataSetInstanceListView3Model()
                        {
                            GroupedDataSetInstances =
                                DataSetInstanceHelper.GetPartyGroupedDataSetInstances(localCache, party.PartyId)
                        };
                        // The keys are replaced in place on the payload objects, so the response
                        // carries plaintext keys.
                        foreach (var dataSetInstances in response.Payload.GroupedDataSetInstances.Values)
                        {
                            foreach (var dataSetInstance in dataSetInstances)
                            {
                                if (dataSetInstance.AdminDataSetInstanceRole != null)
                                {
                                    dataSetInstance.AdminDataSetInstanceRole.EncryptionKey =
                                        Crypto.Decrypt(dataSetInstance.AdminDataSetInstanceRole.EncryptionKey);
                                }
                                if (dataSetInstance.DataSetInstanceRole != null)
                                {
                                    dataSetInstance.DataSetInstanceRole.EncryptionKey =
                                        Crypto.Decrypt(dataSetInstance.DataSetInstanceRole.EncryptionKey);
                                }
                            }
                        }
                        // This is reached only after every key in every group has been decrypted
                        // without throwing.
                        response.Successful = true;
                    }
                    else
                    {
                        _logger.Debug("GetPartyDataSetInstances3 didn't find the party by external GUID.");
                    }
                }
                _logger.Debug(
                    $"Left GetPartyDataSetInstances3 with a {(response.Successful ? "success" : "failure")} response.");
                // Status 200 is also returned for a failed lookup, so clients must check
                // Successful.
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
            catch
            {
                _logger.Debug("Left GetPartyDataSetInstances3 with a failure response.");
                return Request.CreateResponse(HttpStatusCode.InternalServerError, response);
            }
        }
    }
}
