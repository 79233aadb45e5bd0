using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.Models;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace CalmeMex.EntraDirectory.Sync.Host.Controllers
{
    /// <summary>
    /// Defines the party controller class.
    /// </summary>
    [RoutePrefix("api/v3/Party")]
    public class PartyController : AbstractConfiguredController
    {
        /// <summary>
        /// Updates a parties encryption version. Written to support migrations from version 3 to 4.
        /// </summary>
        /// <param name="parameters">The request message parameters.</param>
        /// <returns>The standard model response with a successful or failed boolean.</returns>
        [AcceptVerbs("PUT")]
        [Authorize]
        [Route("UpdatePartyEncryptionVersion")]
        public HttpResponseMessage UpdatePartyEncryptionVersion([FromBody] RequestMessageBaseParametersV3T<UpdatePartyModel> parameters)
        {
            Logger.Debug("Entered UpdatePartyEncryptionVersion.");

            var response = new ApiBaseResponse(true);

            Logger.Debug("Left UpdatePartyEncryptionVersion with a " + (response.Successful ? "success" : "failure") + " response.");
            return Request.CreateResponse(HttpStatusCode.OK, response);
        }
    }
}
