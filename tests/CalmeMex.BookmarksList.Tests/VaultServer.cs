using System;
using System.Collections.Concurrent;
using System.Net;
using CalmeMex.Tests.Shared;
using Newtonsoft.Json;

namespace CalmeMex.BookmarksList.Tests
{
    /// <summary>
    /// A LoopbackServer (an HttpListener on 127.0.0.1) that answers each route with what the test's handler returns for the request's
    /// body, as JSON; 404 for any other route. It keeps encrypted data and decrypts nothing.
    /// </summary>
    public sealed class VaultServer : IDisposable
    {
        private readonly ConcurrentDictionary<string, Func<string, object>> _routes = new ConcurrentDictionary<string, Func<string, object>>(StringComparer.OrdinalIgnoreCase);
        private readonly LoopbackServer _server;

        public VaultServer()
        {
            _server = new LoopbackServer(Answer);
        }

        public Uri Uri => _server.Uri;

        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// Answers the route (path without the leading slash) with the handler's result for the request's body
        /// </summary>
        public void On(string path, Func<string, object> handler)
        {
            _routes[path] = handler;
        }

        private (int status, string body) Answer(HttpListenerRequest request, string body)
        {
            string path = request.Url.AbsolutePath.TrimStart('/');
            Requests.Enqueue($"{request.HttpMethod} {path}");

            int status = 404;
            string json = "{}";

            if (_routes.TryGetValue(path, out Func<string, object> handler))
            {
                try
                {
                    json = JsonConvert.SerializeObject(handler(body));
                    status = 200;
                }
                catch (Exception e)
                {
                    json = JsonConvert.SerializeObject(new { Successful = false, Result = e.Message });
                    status = 500;
                }
            }

            return (status, json);
        }

        public void Dispose()
        {
            _server.Dispose();
        }
    }
}
