using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace CalmeMex.Android.Tests
{
    /// <summary>
    /// The web API's session check on an HttpListener on 127.0.0.1 (a free port): FETCH /api/v3/SystemUser/GetLoggedInSystemUserIdentity
    /// answers 200 with the user's identity for a session it knows, and 401 (as 003's ResponseMessageWrapper.WrapUnauthorized) for any other.
    /// </summary>
    public sealed class SessionServer : IDisposable
    {
        public const string SessionCheck = "api/v3/SystemUser/GetLoggedInSystemUserIdentity";

        private readonly HttpListener _listener = new HttpListener();

        public SessionServer(string validSessionIdentifier)
        {
            ValidSessionIdentifier = validSessionIdentifier;
            Uri = new Uri($"http://127.0.0.1:{FreePort()}/");
            _listener.Prefixes.Add(Uri.ToString());
            _listener.Start();
            Task.Run(Serve);
        }

        public Uri Uri { get; }

        public string ValidSessionIdentifier { get; }

        /// <summary>
        /// "METHOD path sessionIdentifier" of each request
        /// </summary>
        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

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

                string body;
                using (var reader = new StreamReader(context.Request.InputStream))
                    body = reader.ReadToEnd();
                string path = context.Request.Url.AbsolutePath.TrimStart('/');
                string sessionIdentifier = (string)JsonConvert.DeserializeObject<dynamic>(body)?.SessionIdentifier;
                Requests.Enqueue($"{context.Request.HttpMethod} {path} {sessionIdentifier}");

                int status;
                object answer;
                if (!string.Equals(path, SessionCheck, StringComparison.OrdinalIgnoreCase))
                {
                    status = 404;
                    answer = new { Successful = false, Result = "NotFound" };
                }
                else if (sessionIdentifier == ValidSessionIdentifier)
                {
                    status = 200;
                    answer = new { Successful = true, Payload = new { Username = "alice", AccountId = 3, SystemUserId = 12 } };
                }
                else
                {
                    status = 401;
                    answer = new { Successful = false, Result = "Unauthorized" };
                }

                byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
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
