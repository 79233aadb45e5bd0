using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;
using CalmeMex.Model.Common.V3Api.DataSet;
using CalmeMex.Model.Common.V3Api.SystemUser;
using CalmeMex.Model.Common.Models;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace CalmeMex.EntraDirectory.Sync.Host.Controllers
{
    /// <summary>
    /// Defines the dataset instance template controller class.
    /// </summary>
    [RoutePrefix("api/v3/DataSetInstanceTemplate")]
    public class DataSetInstanceTemplateController : AbstractConfiguredController
    {
        /// <summary>
        /// Used by the application at start-up to warm-up the API. API exceptions will need to be compiled so that they can be returned to the client. A side effect is that the API will be warmed up after using this method.
        /// </summary>
        /// <param name="parameters">The request message parameters.</param>
        /// <returns>All configured templates that support API exceptions.</returns>
        [AcceptVerbs("FETCH", "POST")]
        [AllowAnonymous]
        [Route("GetCompiledSystemExceptions")]
        public HttpResponseMessage GetCompiledSystemExceptions([FromBody] RequestMessageBaseParameters<bool> parameters)
        {
            Logger.Debug("Entered GetCompiledSystemExceptions.");
            var response = new ApiBaseResponse<List<DataSetInstanceTemplateModel>>();
            return Request.CreateResponse(HttpStatusCode.OK, response);
        }

        /// <summary>
        /// Returns all the dataset instances, dataset templates and assosiated child models that make up an account.
        /// </summary>
        /// <param name="parameters">The request message parameters (no properties required).</param>
        /// <returns>An account dataset model.</returns>
        [AcceptVerbs("FETCH", "POST")]
        [Authorize]
        [Route("GetAccountDataSetsAndTemplates")]
        public HttpResponseMessage GetAccountDataSetsAndTemplates([FromBody] RequestMessageBaseParameters parameters)
        {
            Logger.Debug("Entered GetAccountDataSetsAndTemplates.");
            var response = new ApiBaseResponse<AccountDataSetsAndTemplatesResponse>();
            return Request.CreateResponse(HttpStatusCode.OK, response);
        }
    }
}
