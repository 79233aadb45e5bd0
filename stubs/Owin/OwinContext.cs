// Stand-in for Microsoft.Owin's OwinMiddleware, IOwinContext, IOwinRequest, IOwinResponse and PathString (Microsoft.Owin is not served), over an HttpListenerContext.
using System;
using System.Net;
using System.Threading.Tasks;

namespace Microsoft.Owin
{
    public abstract class OwinMiddleware
    {
        protected OwinMiddleware(OwinMiddleware next)
        {
            Next = next;
        }

        protected OwinMiddleware Next { get; set; }

        public abstract Task Invoke(IOwinContext context);
    }

    public interface IOwinContext
    {
        IOwinRequest Request { get; }
        IOwinResponse Response { get; }
    }

    public interface IOwinRequest
    {
        /// <summary>
        /// The request path below the host's base path, unescaped, starting with "/"
        /// </summary>
        PathString Path { get; }

        string RemoteIpAddress { get; }
    }

    public interface IOwinResponse
    {
        /// <summary>
        /// 302 to location
        /// </summary>
        void Redirect(string location);
    }

    public struct PathString
    {
        public PathString(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public override string ToString() => Value;
    }

    internal sealed class OwinContext : IOwinContext, IOwinRequest, IOwinResponse
    {
        internal OwinContext(HttpListenerContext listenerContext, string basePath)
        {
            ListenerContext = listenerContext;
            BasePath = basePath;
            string path = Uri.UnescapeDataString(listenerContext.Request.Url.AbsolutePath);
            if (basePath.Length > 0 && path.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)) path = path.Substring(basePath.Length);
            Path = new PathString(path.Length == 0 ? "/" : path);
        }

        internal HttpListenerContext ListenerContext { get; }

        /// <summary>
        /// The path of the listener's prefix without its trailing "/" ("" at the root)
        /// </summary>
        internal string BasePath { get; }

        public IOwinRequest Request => this;
        public IOwinResponse Response => this;

        public PathString Path { get; }
        public string RemoteIpAddress => ListenerContext.Request.RemoteEndPoint?.Address.ToString();

        public void Redirect(string location)
        {
            ListenerContext.Response.StatusCode = 302;
            ListenerContext.Response.RedirectLocation = location;
        }
    }
}
