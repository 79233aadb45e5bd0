/*
 * Hands out person-key encryption keys by finding a person-key administrator role for a data set
 * instance and passing its key, with the caller's public key, through an EncryptionResponder. The
 * first action tries the local cache when it is enabled and the caller is authenticated. Otherwise
 * it falls back to the web app's v2 API, sending along the client IP. The second action reads only
 * the local cache and takes the data set instance from the caller's own party role. Many failure
 * paths answer 200 with Successful false rather than an error status.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using CalmeMex.ActiveDirectory.Comet;
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.ActiveDirectory.Connector.Host.PersistentData;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.ActiveDirectory.Connector.Host.Controllers
{
    using Crypto = CalmeMex.ActiveDirectory.Connector.Host.PersistentData.Crypto;
    /// <summary>
    /// LocalCacheEnabled, WebAppUri, SecurityToken, PrivateRsaKey, AccountIdentifier and ApiKey are
    /// inherited members, not declared in this class.
    /// </summary>
    public class PersonKeyController : AbstractConfiguredController
    {
        /// <summary>
        /// Static, so one logger is shared by every controller instance.
        /// </summary>
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        #region RequestPersonKeyEncryptionKey

        [HttpPost]
        [AllowAnonymous]
        public async Task<HttpResponseMessage> RequestPersonKeyEncryptionKey(RequestMessageBaseParameters<PersonKeyRequestModel> parameters)
        {
            _logger.Debug("Entered RequestPersonKeyEncryptionKey.");

            // Stays null until a role is found; the null check below decides whether the remote
            // API is asked.
            DataSetInstanceRoleModel dataSetInstanceRole = null;

            if (LocalCacheEnabled && RequestContext.Principal?.Identity?.IsAuthenticated == true)
            {
				using (var local = new LocalCache())
				{
					UserFromIIdentity invokingUser = new UserFromIIdentity(RequestContext.Principal.Identity);
					Party invokingUserParty = local.Parties.FirstOrDefault(o => o.ExternalGUID == invokingUser.Guid);
					// Membership needs a party role for the requested instance with a non-null
					// UserSecureAuthenticationId; non-members skip the admin lookup.
					bool isMember = invokingUserParty != null && local.DataSetInstanceRoles.Any(o => o.UserSecureAuthenticationId != null && o.FromPartyId == invokingUserParty.PartyId && o.DataSetInstanceRoleTypeId == DataSetInstanceRoleType.PartyDataSetInstanceRole && o.DataSetInstanceId == parameters.Payload.DataSetInstanceId);
					// Takes the first PersonKeyAdministrator role for the instance, which need not
					// belong to the caller.
					var adminRole = !isMember ? null : local.DataSetInstanceRoles.FirstOrDefault(o => o.DataSetInstanceId == parameters.Payload.DataSetInstanceId && o.DataSetInstanceRoleTypeId == DataSetInstanceRoleType.PersonKeyAdministrator);
					// The role is copied only if the cache can decrypt, since its stored key goes
					// through Crypto.Decrypt; DataSetId is always Directory.
					if (adminRole != null && local.CanDecrypt) dataSetInstanceRole = new DataSetInstanceRoleModel
					{
						DataSetId = DataSet.Directory,
						DataSetInstanceId = adminRole.DataSetInstanceId,
						DataSetInstanceRoleId = adminRole.DataSetInstanceRoleId,
						DataSetInstanceRoleTypeId = adminRole.DataSetInstanceRoleTypeId,
						EncryptionKey = Crypto.Decrypt(adminRole.EncryptionKey),
						EndDate = adminRole.EndDate,
						FromPartyId = adminRole.FromPartyId,
						KeyStatusId = adminRole.KeyStatusId,
						Permissions = adminRole.Permissions,
						ToPartyId = adminRole.ToPartyId,
						UserSecureAuthenticationId = adminRole.UserSecureAuthenticationId
					};
				}
            }

            // Reached when the local path was skipped, the caller isn't a member, no admin role
            // exists or the cache can't decrypt.
            if (dataSetInstanceRole == null)
            {
                ApiClient2 apiClient = new ApiClient2(WebAppUri);

                // ReSharper disable once PossibleNullReferenceException
                parameters.IpAddress = Request.GetOwinContext().Request.RemoteIpAddress;
                // The IP is set before the call so the remote API receives it inside parameters.
                _logger.Trace($"Assuming the client IP address is {parameters.IpAddress}.");

                ApiBaseResponse<DataSetInstanceRoleModel> pkrr = await apiClient.FetchAsync<RequestMessageBaseParameters<PersonKeyRequestModel>, ApiBaseResponse<DataSetInstanceRoleModel>>("/api/v2/PersonKey/RequestPersonKeyAdminRole", parameters).ConfigureAwait(false);
                if (pkrr.Successful) dataSetInstanceRole = pkrr.Payload;
                else
                {
                    _logger.Debug("Left RequestPersonKeyEncryptionKey with a failed response from RequestPersonKeyAdminRole.");
                    // Passes through the remote status code, or 200 when none was given, with a
                    // null payload.
                    return Request.CreateResponse(pkrr.HttpStatusCode == null ? HttpStatusCode.OK : (HttpStatusCode)pkrr.HttpStatusCode, new ApiBaseResponse<DataSetInstanceRoleModel>{Payload = null, Successful = false});
                }
            }

            // Can still be null here if the remote call succeeded with a null Payload, which leads
            // to the final failure response.
            if (dataSetInstanceRole != null)
            {
                IEncryptionEndpoint endpoint = new EncryptionResponder(SecurityToken, PrivateRsaKey, AccountIdentifier, ApiKey, WebAppUri);
                // Passes the caller's public key, the role's key, the private RSA key and the key
                // status, and returns the result in place of the role's key.
                dataSetInstanceRole.EncryptionKey = endpoint.GetPersonKeyKey(parameters.Payload.PublicKey, dataSetInstanceRole.EncryptionKey, PrivateRsaKey, dataSetInstanceRole.KeyStatusId).Result;

                _logger.Debug("Left RequestPersonKeyEncryptionKey with a success response.");
                return Request.CreateResponse(HttpStatusCode.OK, new ApiBaseResponse<DataSetInstanceRoleModel> { Payload = dataSetInstanceRole, Successful = true });
            }

            _logger.Debug("Left RequestPersonKeyEncryptionKey with a failure response.");
            // Only reached after a successful remote reply whose payload was null.
            return Request.CreateResponse(HttpStatusCode.OK, new ApiBaseResponse<DataSetInstanceRoleModel> { Payload = null, Successful = false });
        }

        #endregion

        #region LocalPersonKeyAdmin

        /// <summary>
        /// Accepts the non-standard FETCH verb as well as POST.
        /// </summary>
        [AcceptVerbs("FETCH", "POST")]
        [Authorize]
        public HttpResponseMessage RequestLocalPersonKeyEncryptionKey(RequestMessageBaseParameters<PersonKeyRequestModel> parameters)
        {
            _logger.Debug("Entered RequestLocalPersonKeyEncryptionKey.");

            // Left untouched until the key is obtained, so each early exit returns it as
            // constructed.
            ApiBaseResponse<string> ret = new ApiBaseResponse<string>();

            if (!LocalCacheEnabled)
            {
                _logger.Debug("Left RequestLocalPersonKeyEncryptionKey with a failure response because the cache isn't enabled.");
                return Request.CreateResponse(HttpStatusCode.OK, ret);
            }

            using (LocalCache local = new LocalCache())
            {
                // ReSharper disable once PossibleNullReferenceException
                if (RequestContext.Principal == null) return Request.CreateResponse(HttpStatusCode.Unauthorized, ret);

                UserFromIIdentity invokingUser = new UserFromIIdentity(RequestContext.Principal.Identity);
                Party invokingUserParty = local.Parties.FirstOrDefault(o => o.ExternalGUID == invokingUser.Guid);
                // A cache that can't decrypt also exits here, although the log message mentions
                // only the party lookup.
                if (invokingUserParty == null || !local.CanDecrypt)
                {
                    _logger.Debug("RequestLocalPersonKeyEncryptionKey didn't find the party by external GUID, leaving.");
                    return Request.CreateResponse(HttpStatusCode.OK, ret);
                }

                _logger.Debug($"RequestLocalPersonKeyEncryptionKey found party {invokingUserParty.Name} by external GUID.");

                // The instance comes from the caller's first qualifying party role; the request's
                // DataSetInstanceId is not used.
                int? accountDataSetInstanceId = local.DataSetInstanceRoles.FirstOrDefault(o => o.UserSecureAuthenticationId != null && o.FromPartyId == invokingUserParty.PartyId && o.DataSetInstanceRoleTypeId == DataSetInstanceRoleType.PartyDataSetInstanceRole)?.DataSetInstanceId;
                if (accountDataSetInstanceId == null)
                {
                    // ret.Successful is still false here, so this always logs a failure.
                    _logger.Debug($"Left RequestLocalPersonKeyEncryptionKey with a {(ret.Successful ? "success" : "failure")} for user {invokingUserParty.PartyId} response, leaving.");
                    return Request.CreateResponse(HttpStatusCode.OK, ret);
                }

                var adminRole = local.DataSetInstanceRoles.FirstOrDefault(o => o.DataSetInstanceId == accountDataSetInstanceId && o.DataSetInstanceRoleTypeId == DataSetInstanceRoleType.PersonKeyAdministrator);
                if (adminRole != null)
                {
                    _logger.Debug("RequestLocalPersonKeyEncryptionKey found the account data set instance role.");
                }
                else
                {
                    _logger.Debug("RequestLocalPersonKeyEncryptionKey didn't find the account data set instance role, leaving.");
                    return Request.CreateResponse(HttpStatusCode.OK, ret);
                }

                try
                {
                    IEncryptionEndpoint endpoint = new EncryptionResponder(SecurityToken, PrivateRsaKey, AccountIdentifier, ApiKey, WebAppUri);
                    // Unlike the first action, passes null instead of the private RSA key.
                    ret.Payload = endpoint.GetPersonKeyKey(parameters.Payload.PublicKey, Crypto.Decrypt(adminRole.EncryptionKey), null, adminRole.KeyStatusId).Result;
                    ret.Successful = true;
                }
                catch
                {
                    // Any exception from decryption or the endpoint leaves Successful false, and
                    // the reply is still 200.
                    _logger.Debug($"RequestLocalPersonKeyEncryptionKey is unable to get the person key key for {invokingUserParty.Name}.");
                }

                _logger.Debug($"Left RequestLocalPersonKeyEncryptionKey with a {(ret.Successful ? "success" : "failure")} response.");
            }

            return Request.CreateResponse(HttpStatusCode.OK, ret);
        }

        #endregion
    }
}
