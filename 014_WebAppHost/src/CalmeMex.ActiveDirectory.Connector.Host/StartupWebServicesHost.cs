/*
 * Sets up the OWIN pipeline for the self-hosted web server: CORS, HttpListener authentication, Web
 * API routing, a redirect middleware on /api, and static files. Middleware runs in registration
 * order, so CORS comes first and the redirect can answer before Web API and the file server. Any
 * exception is logged and swallowed, so the host can start with only part of the pipeline set up.
 */
using System.Net;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading.Tasks;
using System.Web.Cors;
using System.Web.Http;
using CalmeMex.Logging;
using Microsoft.Owin.Cors;
using Microsoft.Owin.StaticFiles;
using CalmeMex.ActiveDirectory.Connector.Host;
using Newtonsoft.Json;
using Owin;
using System;
using System.IO;
using Microsoft.Owin;
using static CalmeMex.ActiveDirectory.Connector.Host.OwinRedirectMiddleware;

namespace CalmeMex.ActiveDirectory.Connector.Host
{
    public class StartupWebServicesHost
    {
        private static readonly ILogger _logger = new EnhancedDesktopLogger();
        private static readonly OwinRedirectMiddlewareStatus _redirectStatus = new OwinRedirectMiddlewareStatus();

        /// <summary>
        /// Must be set before the host starts, because Configuration copies it onto the listener.
        /// </summary>
        public static AuthenticationSchemes AuthenticationSchemes { get; set; }
        public static OwinRedirectMiddlewareStatus RedirectStatus { get { return _redirectStatus; } }

        public void Configuration(IAppBuilder appBuilder)
        {
            try
            {
                _logger.Trace("Starting Configuration method for OWIN Host.");

                // Any origin, header and method is allowed, but without credentials, so browsers
                // will not send cookies cross-origin.
                appBuilder.UseCors(new CorsOptions
                {
                    PolicyProvider = new CorsPolicyProvider
                    {
                        PolicyResolver = request => Task.FromResult(new CorsPolicy
                        {
                            AllowAnyHeader = true,
                            AllowAnyMethod = true,
                            AllowAnyOrigin = true,
                            SupportsCredentials = false
                        })
                    }
                });

                // Assumes the HttpListener server; on another server the key is missing and the
                // lookup throws into the catch below.
                var listener = (HttpListener)appBuilder.Properties[typeof(HttpListener).FullName];
                listener.AuthenticationSchemes = AuthenticationSchemes;
                // With false, each request on a connection must authenticate again instead of
                // reusing an earlier NTLM authentication.
                listener.UnsafeConnectionNtlmAuthentication = false;

                var config = new HttpConfiguration();
                config.MapHttpAttributeRoutes();

                config.Routes.MapHttpRoute(
                    name: "DefaultApi",
                    routeTemplate: "api/{controller}/{action}/{id}",
                    defaults: new {id = RouteParameter.Optional}
                );

                // Lets browser requests that send Accept text/html get JSON instead of a format
                // error.
                config.Formatters.JsonFormatter.SupportedMediaTypes.Add(new MediaTypeHeaderValue("text/html"));

                // Redirect if necessary (this will stop the trailing FileServer from processing).
                appBuilder.Use<OwinRedirectMiddleware>("/api", RedirectStatus);
                appBuilder.UseWebApi(config);

                // Static files are served from a SiteFiles folder beside the executing assembly,
                // whatever the current directory is.
                var clientFilesLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                appBuilder.UseFileServer(new FileServerOptions()
                {
                    FileSystem = new Microsoft.Owin.FileSystems.PhysicalFileSystem(
                    $"{clientFilesLocation}{Path.DirectorySeparatorChar}SiteFiles")
                });
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "In Configuration method.");
            }
        }
    }
}
