// Stand-in for Microsoft.Owin.Cors (CorsOptions, CorsPolicyProvider, UseCors) and System.Web.Cors' CorsPolicy (neither is served): answers CORS preflights and adds the CORS response headers.
using System;
using System.Threading.Tasks;
using Microsoft.Owin;
using Microsoft.Owin.Cors;
using System.Web.Cors;

namespace System.Web.Cors
{
    public class CorsPolicy
    {
        public bool AllowAnyHeader { get; set; }
        public bool AllowAnyMethod { get; set; }
        public bool AllowAnyOrigin { get; set; }
        public bool SupportsCredentials { get; set; }
    }
}

namespace Microsoft.Owin.Cors
{
    public class CorsOptions
    {
        public CorsPolicyProvider PolicyProvider { get; set; }
    }

    public class CorsPolicyProvider
    {
        public Func<IOwinRequest, Task<CorsPolicy>> PolicyResolver { get; set; }
    }

    internal sealed class CorsMiddleware : OwinMiddleware
    {
        private readonly CorsOptions _options;

        public CorsMiddleware(OwinMiddleware next, CorsOptions options) : base(next)
        {
            _options = options;
        }

        public override async Task Invoke(IOwinContext context)
        {
            var listenerContext = ((OwinContext)context).ListenerContext;
            string origin = listenerContext.Request.Headers["Origin"];
            if (origin == null || _options.PolicyProvider?.PolicyResolver == null)
            {
                await Next.Invoke(context).ConfigureAwait(false);
                return;
            }

            CorsPolicy policy = await _options.PolicyProvider.PolicyResolver(context.Request).ConfigureAwait(false);
            string requestedMethod = listenerContext.Request.Headers["Access-Control-Request-Method"];
            string requestedHeaders = listenerContext.Request.Headers["Access-Control-Request-Headers"];
            bool preflight = string.Equals(listenerContext.Request.HttpMethod, "OPTIONS", StringComparison.OrdinalIgnoreCase) && requestedMethod != null;
            var response = listenerContext.Response;

            bool allowed = policy != null && policy.AllowAnyOrigin
                && (!preflight || (policy.AllowAnyMethod && (string.IsNullOrWhiteSpace(requestedHeaders) || policy.AllowAnyHeader)));
            if (allowed)
            {
                response.AddHeader("Access-Control-Allow-Origin", policy.SupportsCredentials ? origin : "*");
                if (policy.SupportsCredentials) response.AddHeader("Access-Control-Allow-Credentials", "true");
            }

            if (!preflight)
            {
                await Next.Invoke(context).ConfigureAwait(false);
            }
            else if (allowed)
            {
                response.StatusCode = 200;
                response.AddHeader("Access-Control-Allow-Methods", requestedMethod);
                if (!string.IsNullOrWhiteSpace(requestedHeaders)) response.AddHeader("Access-Control-Allow-Headers", requestedHeaders);
            }
            else
            {
                response.StatusCode = 400;
            }
        }
    }
}

namespace Owin
{
    public static class CorsExtensions
    {
        public static IAppBuilder UseCors(this IAppBuilder app, CorsOptions options)
        {
            return ((AppBuilder)app).Add(next => new CorsMiddleware(next, options));
        }
    }
}
