/*
 * Forwards a person key request to the web application's API to get an admin role. It then
 * re-encrypts the role's encryption key with the public key the caller supplied and returns the
 * role. The settings come from the base controller's statics, so SetUp must have run. A failure at
 * any stage becomes a response with Successful false and a null payload.
 */
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.ActiveDirectory.Connector.Host;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.Models;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;

namespace CalmeMex.EntraDirectory.Sync.Host.Controllers
{
    public class PersonKeyController : AbstractConfiguredController
    {
        /// <summary>
        /// Does not require authorisation. Excepts a public AC RSA key and returns the person key as an encry. str. Used in login process tp protect the client while authenticating the user and authorising against their role/s. Assumes a browser client.
        /// </summary>
        /// <param name="parameters">The request message parameters.</param>
        /// <returns>The person key.</returns>
        [HttpPost]
        [AllowAnonymous]
        public async Task<HttpResponseMessage> RequestPersonKeyEncryptionKey(RequestMessageBaseParameters<PersonKeyRequestModel> parameters)
        {
            Logger.Debug("Entered RequestPersonKeyEncryptionKey.");

            var client = new ApiClient2(WebAppUri, false);
            // The caller's remote IP from the OWIN context replaces any IP address sent in the
            // body before forwarding; a null parameters object throws here.
            parameters.IpAddress = Request.GetOwinContext().Request.RemoteIpAddress;
            Logger.Trace("Assuming the client IP address is " + parameters.IpAddress + ".");
            var adminRoleResponse = await client.FetchAsync<RequestMessageBaseParameters<PersonKeyRequestModel>, ApiBaseResponse<DataSetInstanceRoleModel>>("/api/v2/PersonKey/RequestPersonKeyAdminRole", parameters).ConfigureAwait(false);

            DataSetInstanceRoleModel adminRole;

            // Only an explicit true counts as success; any other value takes the failure branch.
            if (adminRoleResponse.Successful == true)
            {
                adminRole = adminRoleResponse.Payload;
            }
            else
            {
                Logger.Debug("Left RequestPersonKeyEncryptionKey with a failed response from RequestPersonKeyAdminRole.");
                // The upstream status code is passed back when present; if it is null, the failure
                // is sent with 200 OK.
                return Request.CreateResponse(adminRoleResponse.HttpStatusCode ?? System.Net.HttpStatusCode.OK, new ApiBaseResponse<DataSetInstanceRoleModel>() { Successful = false, Payload = null, });
            }

            // A successful upstream call can still carry no payload, which falls through to the
            // 200 OK failure reply below.
            if (adminRole != null)
            {
                IEncryptionEndpoint encryptionResponder;
                encryptionResponder = new EncryptionResponder(SecurityToken, PrivateRsaKey, AccountIdentifier, ApiKey, WebAppUri, Logger);
                // The caller's public key, the stored key and the private RSA key go to the
                // responder, and the call blocks on Result. The returned value replaces the key in
                // the role sent back. parameters.Payload must not be null here.
                adminRole.EncryptionKey = encryptionResponder.GetPersonKeyKey(parameters.Payload.PublicKey, adminRole.EncryptionKey, PrivateRsaKey, adminRole.KeyStatusId).Result;
                Logger.Debug("Left RequestPersonKeyEncryptionKey with a success response.");
                return Request.CreateResponse(System.Net.HttpStatusCode.OK, new ApiBaseResponse<DataSetInstanceRoleModel>() { Successful = true, Payload = adminRole, });
            }
            Logger.Debug("Left RequestPersonKeyEncryptionKey with a failure response.");
            return Request.CreateResponse(System.Net.HttpStatusCode.OK, new ApiBaseResponse<DataSetInstanceRoleModel>() { Successful = false, Payload = null, });
        }

        /// <summary>
        /// Replies 200 OK with a default response and does not read parameters.
        /// </summary>
        [AcceptVerbs("FETCH", "POST")]
        [Authorize]
        public HttpResponseMessage RequestLocalPersonKeyEncryptionKey(RequestMessageBaseParameters<PersonKeyRequestModel> parameters)
        {
            Logger.Debug("Entered RequestLocalPersonKeyEncryptionKey.");

            var response = new ApiBaseResponse<string>();
            return Request.CreateResponse(System.Net.HttpStatusCode.OK, response);
        }
    }
}
