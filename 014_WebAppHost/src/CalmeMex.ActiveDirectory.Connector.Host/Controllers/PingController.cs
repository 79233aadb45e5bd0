/*
 * Answers anonymous GET requests with status 200 and the string "Pong!", showing the host is up
 * and routing requests.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace CalmeMex.ActiveDirectory.Connector.Host.Controllers
{
    public class PingController : ApiController
    {
        [HttpGet]
        [AllowAnonymous]
        public HttpResponseMessage Ping()
        {
            return Request.CreateResponse(HttpStatusCode.OK, "Pong!");
        }
    }
}
