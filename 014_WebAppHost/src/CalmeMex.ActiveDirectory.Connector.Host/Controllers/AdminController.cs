/*
 * Returns a plain-text summary of the configured web app address and three credentials, each cut
 * to its first six characters and followed by four asterisks.
 */
using CalmeMex.Logging;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web.Http;

namespace CalmeMex.ActiveDirectory.Connector.Host.Controllers
{
    public class AdminController : AbstractConfiguredController
    {
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        [HttpGet]
        public HttpResponseMessage KeySummary()
        {
            try
            {
                StringBuilder keySummary = new StringBuilder();
                keySummary.AppendLine($"API server: {WebAppUri.ToString()}");
                // Take(6) yields fewer characters for shorter values, so a four-character key
                // shows all four before the asterisks; a null value throws and lands in the catch.
                keySummary.AppendLine($"API key: {new string(ApiKey.Take(6).ToArray())}****");
                keySummary.AppendLine($"Account identifier: {new string(AccountIdentifier.Take(6).ToArray())}****");
                keySummary.AppendLine($"Security token : {new string(SecurityToken.Take(6).ToArray())}****");

                return Request.CreateResponse(keySummary.ToString());
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                // Any failure is logged and the action returns null instead of a response message.
                return null;
            }
        }
        
    }
}
