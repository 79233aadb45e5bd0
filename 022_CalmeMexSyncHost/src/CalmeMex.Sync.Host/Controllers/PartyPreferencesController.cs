using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api.Payloads;
using CalmeMex.Model.Common.Models;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace CalmeMex.EntraDirectory.Sync.Host.Controllers
{
    /// <summary>
    /// Defines the party preferences controller class.
    /// </summary>
    public class PartyPreferencesController : AbstractConfiguredController
    {

        /// <summary>
        /// Fetches the configurable account changed email - this email is sent when the master account changed.
        /// </summary>
        /// <param name="parameters">The request message parameters.</param>
        /// <returns>The party prefences payload.</returns>
        [AcceptVerbs("FETCH", "POST")]
        [Authorize]
        [Route("R_Caller")]
        public HttpResponseMessage R_Caller([FromBody] RequestMessageBaseParameters parameters)
        {
            Logger.Debug("Entered R_Caller.");

            var response = new ApiBaseResponse<PartyPreferencesPayload>();

            return Request.CreateResponse(HttpStatusCode.OK, response);
        }
    }
}
