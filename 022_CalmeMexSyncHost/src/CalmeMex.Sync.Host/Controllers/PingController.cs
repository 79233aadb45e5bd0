using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace CalmeMex.EntraDirectory.Sync.Host.Controllers
{
    /// <summary>
    /// Defines the ping controller.
    /// </summary>
    public class PingController : ApiController
    {
        /// <summary>
        /// Returns pong if the service is alive.
        /// </summary>
        /// <returns>Ping response.</returns>
        [HttpGet]
        [AllowAnonymous]
        public HttpResponseMessage Ping()
        {
            return Request.CreateResponse(HttpStatusCode.OK, "Pong!");
        }
    }
}
