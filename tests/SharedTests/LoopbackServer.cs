using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace CalmeMex.Tests.Shared
{
    /// <summary>
    /// An HttpListener on 127.0.0.1 (a free port) that answers each request, one at a time, with the status and the JSON the test's
    /// responder returns for the request and its body, and keeps the last request it saw
    /// </summary>
    internal sealed class LoopbackServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<HttpListenerRequest, string, (int status, string body)> _responder;

        public LoopbackServer(Func<HttpListenerRequest, string, (int status, string body)> responder)
        {
            _responder = responder;
            Uri = new Uri($"http://127.0.0.1:{FreePort()}/");
            _listener.Prefixes.Add(Uri.ToString());
            _listener.Start();
            Task.Run(Serve);
        }

        public Uri Uri { get; }
        public string LastMethod { get; private set; }
        public string LastBody { get; private set; }
        public string LastAuthorization { get; private set; }
        public string LastUrl { get; private set; }

        public static int FreePort()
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

                LastMethod = context.Request.HttpMethod;
                LastUrl = context.Request.Url.AbsoluteUri;
                LastAuthorization = context.Request.Headers["Authorization"];
                using (var reader = new StreamReader(context.Request.InputStream))
                    LastBody = reader.ReadToEnd();

                var (status, body) = _responder(context.Request, LastBody);
                byte[] bytes = Encoding.UTF8.GetBytes(body);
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
