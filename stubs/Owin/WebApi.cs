// Stand-in for Microsoft.AspNet.WebApi.Owin (UseWebApi, HttpRequestMessage.GetOwinContext; not served): hands each request to Web API's HttpServer with the listener's user as principal, and passes it on when no route matches.
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Hosting;
using System.Web.Http.Routing;
using Microsoft.Owin;

namespace Owin
{
    public static class WebApiAppBuilderExtensions
    {
        public static IAppBuilder UseWebApi(this IAppBuilder app, HttpConfiguration configuration)
        {
            var builder = (AppBuilder)app;
            var server = new HttpServer(configuration);
            builder.Disposables.Add(server);
            return builder.Add(next => new HttpMessageHandlerAdapter(next, server, configuration));
        }
    }

    internal sealed class HttpMessageHandlerAdapter : OwinMiddleware
    {
        internal const string OwinContextKey = "MS_OwinContext";

        private readonly HttpMessageInvoker _invoker;
        private readonly HttpConfiguration _configuration;

        public HttpMessageHandlerAdapter(OwinMiddleware next, HttpServer server, HttpConfiguration configuration) : base(next)
        {
            _invoker = new HttpMessageInvoker(server, false);
            _configuration = configuration;
        }

        public override async Task Invoke(IOwinContext context)
        {
            var owinContext = (OwinContext)context;
            HttpListenerRequest listenerRequest = owinContext.ListenerContext.Request;

            using (var request = new HttpRequestMessage(new HttpMethod(listenerRequest.HttpMethod), listenerRequest.Url))
            {
                request.Content = new StreamContent(listenerRequest.InputStream);
                foreach (string name in listenerRequest.Headers.AllKeys)
                {
                    string[] values = listenerRequest.Headers.GetValues(name);
                    if (!request.Headers.TryAddWithoutValidation(name, values)) request.Content.Headers.TryAddWithoutValidation(name, values);
                }

                request.Properties[OwinContextKey] = context;
                bool isLocal = listenerRequest.IsLocal;
                request.SetRequestContext(new HttpRequestContext
                {
                    Configuration = _configuration,
                    Principal = owinContext.ListenerContext.User,
                    IsLocal = isLocal,
                    IncludeErrorDetail = _configuration.IncludeErrorDetailPolicy == IncludeErrorDetailPolicy.Always
                        || (_configuration.IncludeErrorDetailPolicy != IncludeErrorDetailPolicy.Never && isLocal),
                    VirtualPathRoot = owinContext.BasePath.Length == 0 ? "/" : owinContext.BasePath,
                    Url = new UrlHelper(request)
                });

                using (HttpResponseMessage response = await _invoker.SendAsync(request, CancellationToken.None).ConfigureAwait(false))
                {
                    if (response.StatusCode == HttpStatusCode.NotFound
                        && request.Properties.TryGetValue(HttpPropertyKeys.NoRouteMatched, out object noRoute) && noRoute is bool b && b)
                    {
                        await Next.Invoke(context).ConfigureAwait(false);
                        return;
                    }

                    await WriteAsync(owinContext.ListenerContext.Response, response, listenerRequest.HttpMethod == "HEAD").ConfigureAwait(false);
                }
            }
        }

        private static async Task WriteAsync(HttpListenerResponse listenerResponse, HttpResponseMessage response, bool head)
        {
            listenerResponse.StatusCode = (int)response.StatusCode;
            if (response.ReasonPhrase != null) listenerResponse.StatusDescription = response.ReasonPhrase;

            foreach (var header in response.Headers)
            {
                if (string.Equals(header.Key, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase)) continue;
                foreach (string value in header.Value) listenerResponse.AddHeader(header.Key, value);
            }

            byte[] body = response.Content == null ? new byte[0] : await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            if (response.Content != null)
            {
                foreach (var header in response.Content.Headers)
                {
                    if (string.Equals(header.Key, "Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
                    listenerResponse.AddHeader(header.Key, string.Join(", ", header.Value));
                }
            }

            listenerResponse.ContentLength64 = body.Length;
            if (!head) await listenerResponse.OutputStream.WriteAsync(body, 0, body.Length).ConfigureAwait(false);
        }
    }
}

namespace System.Net.Http
{
    public static class OwinHttpRequestMessageExtensions
    {
        /// <summary>
        /// The OWIN context the request came through
        /// </summary>
        public static IOwinContext GetOwinContext(this HttpRequestMessage request)
        {
            return request.Properties.TryGetValue(Owin.HttpMessageHandlerAdapter.OwinContextKey, out object context) ? context as IOwinContext : null;
        }
    }
}
