/*
 * Requests under /signalr pass an origin check, then CORS handling, then the SignalR hubs with
 * JSONP disabled.
 */
using System.Net;
using System.Threading.Tasks;
using CalmeMex.DesktopAgent.SystrayApp.SystemMonitor;
using Microsoft.AspNet.SignalR;
using Microsoft.Owin.Cors;
using Owin;

namespace CalmeMex.DesktopAgent.SystrayApp
{
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            app.Map("/signalr", map =>
            {
                map.Use((context, next) =>
                {
                    string origin = context.Request.Headers["Origin"];
                    // Requests with no Origin header pass unchanged; any other origin must satisfy
                    // SignalRServer.IsExtensionOrigin.
                    if (string.IsNullOrEmpty(origin) || SignalRServer.IsExtensionOrigin(origin))
                        return next();
                    context.Response.StatusCode = (int)HttpStatusCode.Forbidden;
                    // Not calling next ends the pipeline here, so SignalR never sees rejected
                    // requests.
                    return Task.FromResult(0);
                });
                // Allowing all origins only reaches requests the filter above admitted.
                map.UseCors(CorsOptions.AllowAll);
                var hubConfiguration = new HubConfiguration { EnableJSONP = false };
                map.RunSignalR(hubConfiguration);
            });
        }
    }
}
