using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.Models;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace CalmeMex.EntraDirectory.Sync.Host.Controllers
{
    /// <summary>
    /// Defines the account controller class.
    /// </summary>
    [RoutePrefix("api/v3/Account")]
    public class AccountController : AbstractConfiguredController
    {

        /// <summary>
        /// Returns the organisation party of the current account.
        /// </summary>
        /// <param name="parameters">The request message parameters.</param>
        /// <returns>The account org party.</returns>
        [AcceptVerbs("FETCH", "POST")]
        [Authorize]
        [Route("GetOrganisationParty")]
        public HttpResponseMessage GetOrganisationParty([FromBody] RequestMessageBaseParameters parameters)
        {
            Logger.Debug("Entered GetOrganisationParty.");
            var response = new ApiBaseResponse<OrganisationModel>();
            return Request.CreateResponse(HttpStatusCode.OK, response);
        }
    }
}
