using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.SystemUser;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace CalmeMex.EntraDirectory.Sync.Host.Controllers
{
    /// <summary>
    /// Defines the system user controller class.
    /// </summary>
    [RoutePrefix("api/v3/SystemUser")]
    public class SystemUserController : AbstractConfiguredController
    {
        /// <summary>
        /// Returns the logged in system user - used when using service to service authentication.
        /// </summary>
        /// <param name="parameters">The request message parameters.</param>
        /// <returns>The logged in system user.</returns>
        [AcceptVerbs("FETCH", "POST")]
        [Authorize]
        [Route("GetLoggedInSystemUserIdentity")]
        public HttpResponseMessage GetLoggedInSystemUserIdentity([FromBody] RequestMessageBaseParametersV3 parameters)
        {
            Logger.Debug("Entered GetLoggedInSystemUserIdentity.");
            var response = new ApiBaseResponse<SystemUserIdentityModel>();
            return Request.CreateResponse(HttpStatusCode.OK, response);
        }

        /// <summary>
        /// Returns the logged in system user.
        /// </summary>
        /// <param name="parameters">Valid request message parameters, and a payload containing an encrypted value person key</param>
        /// <returns>The logged in SystemUserIdentityModel.</returns>
        [AcceptVerbs("FETCH", "POST")]
        [Authorize]
        [Route("LogIn")]
        public HttpResponseMessage LogIn([FromBody] RequestMessageBaseParameters<PersonKeyRequestModel> parameters)
        {
            Logger.Debug("Entered LogIn.");
            var response = new ApiBaseResponse<LoginResult3>();
            return Request.CreateResponse(HttpStatusCode.OK, response);
        }
    }
}
