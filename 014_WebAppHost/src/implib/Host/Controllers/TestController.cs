/*
 * Exposes three GET actions on this Web API controller: an anonymous ping that echoes the current
 * UTC date and time, and two authorized actions that describe the caller's identity. One identity
 * action returns a JSON string, and the other returns an object that also carries the account
 * directory values inherited from the base controller. Both identity actions fall back to an empty
 * user object when the request context has no principal.
 */
using CalmeMex.Logging;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Description;

namespace CalmeMex.ActiveDirectory.Connector.Host.Controllers
{
    public class TestController : AbstractConfiguredController
    {
        #region Fields

        /// <summary>
        /// Static, so one logger is shared by every request and controller instance.
        /// </summary>
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        #endregion Fields

        #region Methods

        [AllowAnonymous]
        [HttpGet]
        public string Ping()
        {
            // The time is read once, so the date and the time come from the same instant.
            DateTime dt = DateTime.UtcNow;
            return string.Format("Pinged on {0} at {1} UTC.", dt.ToLongDateString(), dt.ToLongTimeString());
        }

        /// <summary>
        /// Return the authenticated user details as a JSONP response.  Used by SAML sps to show current auth state.
        /// </summary>
        [Authorize]
        [HttpGet]
        public string JSONPUserDetails()
        {
            if (RequestContext.Principal == null)
            {
                return JsonConvert.SerializeObject(new UserFromIIdentity());
            }
            else
            {
                return JsonConvert.SerializeObject(new UserFromIIdentity(RequestContext.Principal.Identity));
            }
        }

        /// <summary>
        /// Retrieves authentioicated user's details - used by clients to establish the active logged in user.
        /// </summary>
        [Authorize]
        [HttpGet]
        public UserFromIIdentity UserDetails()
        {
            if (RequestContext.Principal == null)
            {
                _logger.Trace("UserDetails, request context principal is null.");
                return new UserFromIIdentity();
            }
            else
            {
                UserFromIIdentity res = new UserFromIIdentity(RequestContext.Principal.Identity);
                // The identity alone does not supply these directory values, so they are copied
                // from the controller.
                res.AccountDirectoryId = AccountDirectoryId;
                res.AccountDirectoryGuid = AccountDirectoryGuid;

                _logger.Trace(string.Format("UserDetails, user identity is {0}.", res.UPN));

                return res;
            }
        }

        #endregion Methods
    }
}
