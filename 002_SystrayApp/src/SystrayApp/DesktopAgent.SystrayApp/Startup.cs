/*
 * OWIN startup that serves the SignalR hubs under /signalr, with JSONP enabled.
 */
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
                // CORS is applied only inside the mapped branch, where it allows cross-origin
                // requests from any origin.
                map.UseCors(CorsOptions.AllowAll);
                var hubConfiguration = new HubConfiguration { EnableJSONP = true };
                map.RunSignalR(hubConfiguration);
            });
        }
    }
}
