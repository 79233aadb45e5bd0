using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.Models;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace CalmeMex.EntraDirectory.Sync.Host.Controllers
{
    /// <summary>
    /// Defines the user secure authetication controller class.
    /// </summary>
    [RoutePrefix("api/v2/UserSecureAuthenticationV2")]
    public class UserSecureAuthenticationController : AbstractConfiguredController
    {
        /// <summary>
        /// Returns a UserSecureAuthenticationModel from a system user id.
        /// </summary>
        /// <param name="parameters">The request message parameters.</param>
        /// <returns>The user secure authentcation.</returns>
        [AcceptVerbs("FETCH")]
        [Authorize]
        [Route("GetFromSystemUserId")]
        public HttpResponseMessage GetFromSystemUserId([FromBody] RequestMessageBaseParametersV3T<Int32> parameters)
        {
            Logger.Debug("Entered GetFromSystemUserId.");
            var response = new ApiBaseResponse<UserSecureAuthenticationModel>();
            return Request.CreateResponse(HttpStatusCode.OK, response);
        }
    }
}
