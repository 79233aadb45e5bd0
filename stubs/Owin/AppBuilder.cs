// Stand-in for Owin's IAppBuilder and Microsoft.Owin's Use<T> extension (Owin is not served): the properties a startup reads and the middleware chain it builds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Owin;

namespace Owin
{
    public interface IAppBuilder
    {
        IDictionary<string, object> Properties { get; }
    }

    public static class AppBuilderUseExtensions
    {
        /// <summary>
        /// Adds middleware T, constructed with the next middleware followed by args
        /// </summary>
        public static IAppBuilder Use<T>(this IAppBuilder app, params object[] args) where T : OwinMiddleware
        {
            return ((AppBuilder)app).Add(next => (OwinMiddleware)Activator.CreateInstance(typeof(T), new object[] { next }.Concat(args).ToArray()));
        }
    }

    /// <summary>
    /// Collects middleware in the order added; the chain ends in a 404
    /// </summary>
    internal sealed class AppBuilder : IAppBuilder
    {
        private readonly List<Func<OwinMiddleware, OwinMiddleware>> _middleware = new List<Func<OwinMiddleware, OwinMiddleware>>();

        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        /// <summary>
        /// What the host disposes when it stops (Web API's HttpServer)
        /// </summary>
        internal List<IDisposable> Disposables { get; } = new List<IDisposable>();

        internal IAppBuilder Add(Func<OwinMiddleware, OwinMiddleware> middleware)
        {
            _middleware.Add(middleware);
            return this;
        }

        internal OwinMiddleware Build()
        {
            OwinMiddleware next = new NotFound();
            for (int i = _middleware.Count - 1; i >= 0; i--) next = _middleware[i](next);
            return next;
        }

        private sealed class NotFound : OwinMiddleware
        {
            public NotFound() : base(null) { }

            public override Task Invoke(IOwinContext context)
            {
                ((OwinContext)context).ListenerContext.Response.StatusCode = 404;
                return Task.FromResult<object>(null);
            }
        }
    }
}
