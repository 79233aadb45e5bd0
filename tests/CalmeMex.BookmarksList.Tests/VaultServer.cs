using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace CalmeMex.BookmarksList.Tests
{
    /// <summary>
    /// An HttpListener on 127.0.0.1 (the idea of 011's tests' LoopbackServer) that answers each route with what the test's handler returns
    /// for the request's body, as JSON; 404 for any other route. It keeps encrypted data and decrypts nothing.
    /// </summary>
    public sealed class VaultServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly ConcurrentDictionary<string, Func<string, object>> _routes = new ConcurrentDictionary<string, Func<string, object>>(StringComparer.OrdinalIgnoreCase);

        public VaultServer()
        {
            Uri = new Uri($"http://127.0.0.1:{FreePort()}/");
            _listener.Prefixes.Add(Uri.ToString());
            _listener.Start();
            Task.Run(Serve);
        }

        public Uri Uri { get; }

        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// Answers the route (path without the leading slash) with the handler's result for the request's body
        /// </summary>
        public void On(string path, Func<string, object> handler)
        {
            _routes[path] = handler;
        }

        private static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }

                string path = context.Request.Url.AbsolutePath.TrimStart('/');
                string body;
                using (var reader = new StreamReader(context.Request.InputStream))
                    body = reader.ReadToEnd();

                Requests.Enqueue($"{context.Request.HttpMethod} {path}");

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

                byte[] bytes = Encoding.UTF8.GetBytes(json);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
