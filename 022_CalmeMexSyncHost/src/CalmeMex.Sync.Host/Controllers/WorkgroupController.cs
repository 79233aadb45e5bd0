using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.Models.Workgroup;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace CalmeMex.EntraDirectory.Sync.Host.Controllers
{
    /// <summary>
    /// Defines the workgroup controller class.
    /// </summary>
    [RoutePrefix("api/v3/Workgroup")]
    public class WorkgroupController : AbstractConfiguredController
    {
        /// <summary>
        /// Returns all groups available to the party.
        /// </summary>
        /// <param name="parameters">The request message parameters.</param>
        /// <returns>The party groups.</returns>
        [AcceptVerbs("FETCH", "POST")]
        [Authorize]
        [Route("GetPartyGroups")]
        public HttpResponseMessage GetPartyGroups([FromBody] RequestMessageBaseParameters parameters)
        {
            Logger.Debug("Entered GetPartyGroups.");
            var response = new ApiBaseResponse<List<GroupModel>>();
            return Request.CreateResponse(HttpStatusCode.OK, response);
        }
    }
}
