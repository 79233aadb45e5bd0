/*
 * Looks up the secure-authentication ID of a system user in the local cache, answering a FETCH
 * request that carries the user's ID. It finds the system user, takes the data set instances of
 * the user-secure-authentication data set, and joins them to the roles that point at that user's
 * party; the first matching role supplies the ID. Every outcome, including a disabled cache or no
 * match, goes back with HTTP 200, so callers must check the response's Successful flag.
 */
using CalmeMex.Logging;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using System.Linq;
using CalmeMex.ActiveDirectory.Connector.Host.PersistentData;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace CalmeMex.ActiveDirectory.Connector.Host.Controllers
{
    /// <summary>
    /// The controller class for the User Secure Authentication functionality.
    /// </summary>
    [RoutePrefix("api/v2/UserSecureAuthenticationV2")]
    public class UserSecureAuthenticationController : AbstractConfiguredController
    {
        /// <summary>
        /// Static, so one logger serves every request handled by this controller.
        /// </summary>
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        /// Returns a success or failure response for a User Secure Authentication.
        /// The User Secure Authentication is looked up in the local cache through the data set instance roles of the system user's party.
        /// </summary>
        /// <param name="parameters">The parameters, whose payload is the system user ID.</param>
        /// <returns>The response holding the User Secure Authentication, if one was found.</returns>
        [AcceptVerbs("FETCH")]
        [Authorize]
        [Route("GetFromSystemUserId")]
        public HttpResponseMessage GetFromSystemUserId([FromBody] RequestMessageBaseParametersV3T<int> parameters)
        {
            _logger.Debug("Entered GetFromSystemUserId.");
            // Starts unsuccessful with no payload, so any early return or failed lookup reports
            // failure without further work.
            var apiBaseRespone = new ApiBaseResponse<UserSecureAuthenticationModel>();
            if (!LocalCacheEnabled)
            {
                _logger.Debug("Left GetFromSystemUserId with a failure response because the cache isn't enabled.");
                // Still 200 OK; failure is signalled only by Successful staying false.
                return Request.CreateResponse(HttpStatusCode.OK, apiBaseRespone);
            }
            // The cache is disposed when this block ends, so the queries below are materialised
            // with FirstOrDefault or ToList inside it.
            using (var localCache = new LocalCache())
            {
                SystemUser systemUser = localCache.SystemUsers.FirstOrDefault(o => o.SystemUserId == parameters.Payload);
                if (systemUser != null)
                {
                    _logger.Debug(string.Format("GetFromSystemUserId found system user {0}.", systemUser.Username));
                    const int userSecureAuthenticationDataSetId = 96;
                    // The inner join on DataSetInstanceId keeps only the roles. For example, an
                    // instance 7 of data set 96 and a role on instance 7 to the user's party yield
                    // that role, while instances of other data sets and roles to other parties
                    // drop out.
                    var dataSetArrangements = localCache.DataSetInstances.Where(o => o.DataSetId == userSecureAuthenticationDataSetId)
                        .Join(localCache.DataSetInstanceRoles.Where(o => o.ToPartyId == systemUser.PartyId), dsi => dsi.DataSetInstanceId,
                            dsir => dsir.DataSetInstanceId, (dsi, dsir) => dsir).ToList();
                    // Duplicates don't fail the request; they are only logged, and the first match
                    // is used.
                    if (dataSetArrangements.Count > 1)
                    {
                        _logger.Warn(string.Format("There is more than one person key data set instance and corresponding role for {0}.", systemUser.Username));
                    }
                    var dataSetArrangement = dataSetArrangements.FirstOrDefault();
                    if (dataSetArrangement != null)
                    {
                        // The returned ID is read from the matching role, not from the data set
                        // instance.
                        apiBaseRespone.Payload = new UserSecureAuthenticationModel
                        {
                            SystemUserId = systemUser.SystemUserId,
                            UserSecureAuthenticationId = dataSetArrangement.UserSecureAuthenticationId
                        };
                        apiBaseRespone.Successful = true;
                    }
                }
                else
                {
                    _logger.Debug(string.Format("GetFromSystemUserId didn't find system user with ID {0}.", parameters.Payload));
                }
            }
            _logger.Debug(string.Format("Left GetFromSystemUserId with a {0} response.", apiBaseRespone.Successful ? "success" : "failure"));
            return Request.CreateResponse(HttpStatusCode.OK, apiBaseRespone);
        }
    }
}
