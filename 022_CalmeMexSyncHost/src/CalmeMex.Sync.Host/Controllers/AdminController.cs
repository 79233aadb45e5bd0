/*
 * Reports the API server address and masked prefixes of configured credentials as plain text,
 * reading the static settings of the base controller.
 */
using CalmeMex.Crypto;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web.Http;

namespace CalmeMex.EntraDirectory.Sync.Host.Controllers
{
    /// <summary>
    /// Defines the admin controller class.
    /// </summary>
    public class AdminController : AbstractConfiguredController
    {

        [HttpGet]
        public HttpResponseMessage KeySummary()
        {
            try
            {
                var summary = new StringBuilder();
                summary.AppendLine("API server: " + WebAppUri.ToString());
                // Take(6) keeps at most six characters, so "abcdefgh" gives "abcdef****", and a
                // shorter value is shown whole before the asterisks.
                summary.AppendLine(string.Format("API key: {0}****", new string(ApiKey.Take(6).ToArray())));
                summary.AppendLine(string.Format("Account identifier: {0}****", new string(AccountIdentifier.Take(6).ToArray())));
                summary.AppendLine(string.Format("Security token : {0}****", new string(SecurityToken.Take(6).ToArray())));
                return Request.CreateResponse(summary.ToString());
            }
            catch (Exception ex)
            {
                // A null setting makes the lines above throw; the exception is logged and the
                // action returns null.
                Logger.Error(ex);
                return null;
            }
        }
    }
}
