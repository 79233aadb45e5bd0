/*
 * Checks an email and Active Directory password through two anonymous endpoints that accept FETCH
 * or POST. One takes the password as given and the other takes it RSA-encrypted. Each call builds
 * a new responder from the domain, base DN, security token and private RSA key supplied by the
 * base controller. It waits synchronously on the login task and returns the result with HTTP 200
 * and Successful set.
 */
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using LoginResult = CalmeMex.ActiveDirectory.Comet.EitherEnd.LoginResult;

namespace CalmeMex.ActiveDirectory.Connector.Host.Controllers
{
    public class ADController : AbstractConfiguredController
    {
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        [AcceptVerbs("FETCH", "POST")]
        [AllowAnonymous]
        public HttpResponseMessage VerifyADPassword(RequestMessageBaseParameters<VerifyADPasswordRequestModel> parms)
        {
            _logger.Debug($"Entered VerifyADPassword.");

            // A fresh responder is made per request, so calls share nothing except the static
            // logger.
            IActiveDirectoryEndpoint eitherEnd = new ActiveDirectoryResponder(Domain, BaseDn, SecurityToken, PrivateRsaKey);
            LoginResult result = eitherEnd.LoginUser(parms.Payload.Email, parms.Payload.ADPassword).Result;
            // Successful only means the call completed; whatever the login outcome is travels
            // inside the LoginResult payload.
            HttpResponseMessage response = Request.CreateResponse(HttpStatusCode.OK, new ApiBaseResponse<LoginResult>()
                {
                    Payload = result,
                    Successful = true
            });

            _logger.Debug($"Left VerifyADPassword with a success response.");
            return response;
        }



        [AcceptVerbs("FETCH", "POST")]
        [AllowAnonymous]
        public HttpResponseMessage VerifyEncryptedADPassword(RequestMessageBaseParameters<VerifyADPasswordRequestModel> parms)
        {
            _logger.Debug($"Entered VerifyEncryptedADPassword.");

            IActiveDirectoryEndpoint eitherEnd = new ActiveDirectoryResponder(Domain, BaseDn, SecurityToken, PrivateRsaKey);
            // Same flow as VerifyADPassword, differing only in calling LoginUserEncrypted and
            // passing the RSA-encrypted password field.
            LoginResult result = eitherEnd.LoginUserEncrypted(parms.Payload.Email, parms.Payload.RsaEncryptedADPassword).Result;
            HttpResponseMessage response = Request.CreateResponse(HttpStatusCode.OK, new ApiBaseResponse<LoginResult>()
            {
                Payload = result,
                Successful = true
            });

            _logger.Debug($"Left VerifyEncryptedADPassword with a success response.");
            return response;
        }
    }
}
