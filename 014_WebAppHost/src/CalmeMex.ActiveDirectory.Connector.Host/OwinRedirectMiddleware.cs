/*
 * Redirects incoming OWIN requests to a configured URL while a shared status object asks for it,
 * except for paths under a given prefix. Every other request passes to the next middleware
 * unchanged.
 */
using System.Threading.Tasks;
using Microsoft.Owin;

namespace CalmeMex.ActiveDirectory.Connector.Host
{
    public class OwinRedirectMiddleware : OwinMiddleware
    {
        private readonly string _ignorePrefix;
        /// <summary>
        /// Held by reference, so changing Redirect or RedirectUrl on the same instance later
        /// affects the requests that follow.
        /// </summary>
        private readonly OwinRedirectMiddlewareStatus _status;

        public OwinRedirectMiddleware(OwinMiddleware next, string ignorePrefix, OwinRedirectMiddlewareStatus status)
            : base(next)
        {
            _ignorePrefix = ignorePrefix;
            _status = status;
        }

        public override Task Invoke(IOwinContext context)
        {
            if (_status != null && _status.Redirect && !string.IsNullOrWhiteSpace(_status.RedirectUrl))
            {
                // With prefix "/api", "/api/x" passes on and "/home" redirects; an empty prefix
                // matches every path, so nothing redirects.
                if (!context.Request.Path.Value.StartsWith(_ignorePrefix))
                {
                    context.Response.Redirect(_status.RedirectUrl);
                    return Task.FromResult<object>(null);
                }
            }

            return Next.Invoke(context);
        }

        public class OwinRedirectMiddlewareStatus
        {
            public bool Redirect { get; set; }
            public string RedirectUrl { get; set; }
        }
    }
}
