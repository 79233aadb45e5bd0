/*
 * Returns the workgroups the authenticated caller belongs to, with each group's data set instances
 * attached and their role encryption keys decrypted. The caller's identity is matched to a cached
 * party by external GUID. Each party of type 102 is then tied to the first role it originates and
 * kept when that role's data set instance also has a role to the caller's party. Kept groups are
 * filled through DataSetInstanceHelper and their keys passed through Crypto.Decrypt. A disabled
 * cache or unknown caller gives an unsuccessful 200, a missing principal gives 401, and any
 * exception gives 500.
 */
using CalmeMex.ActiveDirectory.Connector.Host.PersistentData;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Models.Workgroup;
using CalmeMex.Model.Common.V2Api;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace CalmeMex.ActiveDirectory.Connector.Host.Controllers
{
    using Crypto = CalmeMex.ActiveDirectory.Connector.Host.PersistentData.Crypto;
    /// <summary>
    /// The controller class for the workgroup functionality.
    /// </summary>
    [RoutePrefix("api/v3/Workgroup")]
    public class WorkgroupController : AbstractConfiguredController
    {
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        /// Returns the workgroups that the currently authenticated user is a member of.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>The workgroups that the currently authenticated user is a member of.</returns>
        [AcceptVerbs("FETCH", "POST")]
        [Authorize]
        [Route("GetPartyGroups")]
        public HttpResponseMessage GetPartyGroups([FromBody] RequestMessageBaseParameters parameters)
        {
            _logger.Debug("Entered GetPartyGroups.");
            // Stays empty and unsuccessful until the whole query and decryption pass finish.
            var apiBaseResponse = new ApiBaseResponse<System.Collections.Generic.List<GroupModel>>();
            if (!LocalCacheEnabled)
            {
                _logger.Debug("Left GetPartyGroups with a failure response because the cache isn't enabled.");
                return Request.CreateResponse(HttpStatusCode.OK, apiBaseResponse);
            }
            // The principal's identity is read below to build the user, so a missing principal
            // ends here with 401 before that.
            if (RequestContext.Principal == null)
            {
                _logger.Debug("Left GetPartyGroups with a failure response as it is unauthorised.");
                return Request.CreateResponse(HttpStatusCode.Unauthorized, apiBaseResponse);
            }
            try
            {
                using (var localCache = new LocalCache())
                {
                    var user = new UserFromIIdentity(RequestContext.Principal.Identity);
                    Party userParty = localCache.Parties.FirstOrDefault(o => o.ExternalGUID == user.Guid);
                    // Also leaves when the cache reports it can't decrypt, since the loop below
                    // decrypts keys; the response is the same unsuccessful 200 as for an unknown
                    // party.
                    if (userParty == null || !localCache.CanDecrypt)
                    {
                        _logger.Debug("GetPartyGroups didn't find the party by external GUID, leaving.");
                        return Request.CreateResponse(HttpStatusCode.OK, apiBaseResponse);
                    }
                    _logger.Debug(string.Format("GetPartyGroups found party {0} by external GUID.", userParty.Name));

                    // Membership is indirect: a group counts when the data set instance of the
                    // first role whose FromPartyId is the group also has a role whose ToPartyId is
                    // the caller's party. For example, if group 5's first role is on instance 40
                    // and instance 40 has a role to party 9, group 5 is returned to the user with
                    // party 9. Results are sorted by name.
                    apiBaseResponse.Payload =
                        localCache.Parties.Where(o => o.PartyTypeId == 102)
                            .Select(grp => new
                            {
                                grp,
                                workgroupKeyDsiId = localCache.DataSetInstanceRoles.FirstOrDefault(o => o.FromPartyId == grp.PartyId)
                                .DataSetInstanceId
                            })
                            .Where(h => localCache.DataSetInstanceRoles.Any(o => o.DataSetInstanceId == h.workgroupKeyDsiId &&
                                                                o.ToPartyId == userParty.PartyId))
                            .Select(h => new GroupModel
                            {
                                ExternalGUID = h.grp.ExternalGUID,
                                ExternalIdentifier = h.grp.ExternalIdentifier,
                                Name = h.grp.Name,
                                PartyId = h.grp.PartyId,
                                PartyTypeId = h.grp.PartyTypeId,
                                PrivateRsaKey = h.grp.PrivateRsaKey,
                                PublicRsaKey = h.grp.PublicRsaKey
                            }).OrderBy(o => o.Name).ToList();
                    foreach (var group in apiBaseResponse.Payload)
                    {
                        // The helper returns instances grouped under keys; the inner loop flattens
                        // every group's values to reach each instance.
                        group.GroupedDataSetInstances = DataSetInstanceHelper.GetPartyGroupedDataSetInstances(localCache, group.PartyId);
                        foreach (var dsi in group.GroupedDataSetInstances.Values.SelectMany(dsiModels => dsiModels))
                        {
                            if (dsi.AdminDataSetInstanceRole != null)
                            {
                                // Keys are overwritten in place, so the payload sent back holds
                                // the decrypted values rather than the stored ones.
                                dsi.AdminDataSetInstanceRole.EncryptionKey = Crypto.Decrypt(dsi.AdminDataSetInstanceRole.EncryptionKey);
                            }
                            if (dsi.DataSetInstanceRole != null)
                            {
                                dsi.DataSetInstanceRole.EncryptionKey = Crypto.Decrypt(dsi.DataSetInstanceRole.EncryptionKey);
                            }
                        }
                    }
                }
                // Set only after every group is filled and decrypted; an exception anywhere above
                // skips it.
                apiBaseResponse.Successful = true;
            }
            catch
            {
                // Any exception, from the queries, the helper or decryption, ends with 500 and the
                // unsuccessful response.
                _logger.Debug("Left GetPartyGroups with a failure response.");
                return Request.CreateResponse(HttpStatusCode.InternalServerError, apiBaseResponse);
            }
            // Only reached after Successful was set to true, so this always logs a success.
            _logger.Debug(string.Format("Left GetPartyGroups with a {0} response.", apiBaseResponse.Successful ? "success" : "failure"));
            return Request.CreateResponse(HttpStatusCode.OK, apiBaseResponse);
        }
    }
}
