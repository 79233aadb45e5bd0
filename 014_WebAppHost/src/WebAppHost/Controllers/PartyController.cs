/*
 * Exposes a PUT endpoint under api/v3/Party that only authorized callers reach. The action logs
 * its entry, builds an ApiBaseResponse, logs whether that response reports success, and returns it
 * with status 200.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;


namespace CalmeMex.ActiveDirectory.Connector.Host.Controllers
{
    [RoutePrefix("api/v3/Party")]
    public class PartyController : ApiController
    {
        /// <summary>
        /// A single logger instance is shared by every request this controller serves.
        /// </summary>
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        [HttpPut]
        [Authorize]
        [Route("UpdatePartyEncryptionVersion")]
        public HttpResponseMessage UpdatePartyEncryptionVersion([FromBody] RequestMessageBaseParametersV3T<UpdatePartyModel> parameters)
        {
            _logger.Debug("Entered UpdatePartyEncryptionVersion.");

            var response = new ApiBaseResponse(true);

            _logger.Debug(string.Format("Left UpdatePartyEncryptionVersion with a {0} response.",
                response.Successful ? "success" : "failure"));

            return Request.CreateResponse(HttpStatusCode.OK, response);
        }
    }
}
