using CalmeMex.ActiveDirectory;
using CalmeMex.Logging;
using CalmeMex.Model.Common.V2Api;
using System.Web.Http;

namespace CalmeMex.EntraDirectory.Sync.Host.Controllers
{
    /// <summary>
    /// Test controller.
    /// </summary>
    public class TestController : AbstractConfiguredController
    {
        /// <summary>
        /// Pings the system.
        /// </summary>
        /// <returns>The date and time as per the server time.</returns>
        [HttpGet]
        [AllowAnonymous]
        public string Ping()
        {
            var utcNow = System.DateTime.UtcNow;
            return "Pinged on " + utcNow.ToLongDateString() + " at " + utcNow.ToLongTimeString() + " UTC.";
        }

        /// <summary>
        /// Returns a json formatted string of user details.
        /// </summary>
        /// <returns>General user identity.</returns>
        [HttpGet]
        [Authorize]
        public string JSONPUserDetails()
        {
            if (RequestContext.Principal == null)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(new UserFromIIdentity());
            }

            return Newtonsoft.Json.JsonConvert.SerializeObject(new UserFromIIdentity(RequestContext.Principal.Identity));

        }

        /// <summary>
        /// Returns user details if the caller is authorised.
        /// </summary>
        /// <returns>The request requests users identity object.</returns>
        [HttpGet]
        [Authorize]
        public UserFromIIdentity UserDetails()
        {
            UserFromIIdentity userFromIIdentity;

            if (RequestContext.Principal == null)
            {
                AbstractConfiguredController.Logger.Trace("UserDetails, request context principal is null.");
                userFromIIdentity = new UserFromIIdentity();
            }
            else
            {
                userFromIIdentity = new UserFromIIdentity(RequestContext.Principal.Identity);
                userFromIIdentity.CloudDirectoryId = AbstractConfiguredController.CloudDirectoryId;
                AbstractConfiguredController.Logger.Trace("UserDetails, user identity is " + userFromIIdentity.UPN + ".");
            }
            return userFromIIdentity;
        }


    }
}
