using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api.SystemUser;
using CalmeMex.Model.Common.Models;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace CalmeMex.EntraDirectory.Sync.Host.Controllers
{
    /// <summary>
    /// Defines the dataset instance controller class.
    /// </summary>
    [RoutePrefix("api/v3/DataSetInstance")]
    public class DataSetInstanceController : AbstractConfiguredController
    {

        /// <summary>
        /// Returns all available system user assets for a specific system user.
        /// </summary>
        /// <param name="parameters">The request message parameters.</param>
        /// <returns>A collection of dataset instances.</returns>
        [AcceptVerbs("FETCH", "POST")]
        [Authorize]
        [Route("GetPartyDataSetInstances3")]
        public HttpResponseMessage GetPartyDataSetInstances3([FromBody] RequestMessageBaseParameters parameters)
        {
            Logger.Debug("Entered GetPartyDataSetInstances3.");
            var response = new ApiBaseResponse<DataSetInstanceListView3Model>();
            return Request.CreateResponse(HttpStatusCode.OK, response);
        }
    }
}
