// Stands in for the cloud's ASP.NET SignalR 2 hub "WebAppHub": just enough of the
// longPolling protocol (negotiate, connect, start, poll, send, abort) for one
// Microsoft.AspNet.SignalR.Client 2.4.2 HubConnection, over HttpListener on 127.0.0.1.
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalmeMex.ActiveDirectory.Comet.AgentEnd.Tests
{
    public sealed class SignalR2HubDouble : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly BlockingCollection<JObject> _toClient = new BlockingCollection<JObject>();
        private int _messageId;

        public Uri Url { get; }

        // the headers of the negotiate request
        public NameValueCollection NegotiateHeaders { get; private set; }

        // the hub invocations the client sent through /send
        public BlockingCollection<JObject> Invocations { get; } = new BlockingCollection<JObject>();

        public SignalR2HubDouble()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Url = new Uri($"http://127.0.0.1:{port}/");
            _listener.Prefixes.Add(Url.ToString());
            _listener.Start();
            Task.Run(AcceptLoop);
        }

        // a server-to-client hub message: {"H":hub,"M":method,"A":[args]}
        public void Push(string method, params object[] args)
        {
            _toClient.Add(new JObject { ["H"] = "WebAppHub", ["M"] = method, ["A"] = JArray.FromObject(args) });
        }

        private async Task AcceptLoop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync().ConfigureAwait(false); }
                catch (Exception) { return; }

                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            string transport = request.QueryString["transport"];
            object reply;

            if (path.EndsWith("/negotiate"))
            {
                NegotiateHeaders = request.Headers;
                reply = new
                {
                    Url = "/signalr", ConnectionToken = "token-1", ConnectionId = "connection-1",
                    KeepAliveTimeout = (double?)null, DisconnectTimeout = 30.0, ConnectionTimeout = 110.0,
                    TryWebSockets = false, ProtocolVersion = request.QueryString["clientProtocol"],
                    TransportConnectTimeout = 5.0, LongPollDelay = 0.0
                };
            }
            else if (transport != "longPolling")
            {
                reply = null; // serverSentEvents (and anything else) fails fast, so the client falls back to longPolling
            }
            else if (path.EndsWith("/connect"))
            {
                reply = new { C = NextMessageId(), S = 1, M = new JArray() }; // S=1: the transport is initialized
            }
            else if (path.EndsWith("/start"))
            {
                reply = new { Response = "started" };
            }
            else if (path.EndsWith("/poll"))
            {
                // hold the poll up to a second for a message to push
                var messages = new JArray();
                if (_toClient.TryTake(out JObject message, TimeSpan.FromSeconds(1))) messages.Add(message);
                reply = new { C = NextMessageId(), M = messages };
            }
            else if (path.EndsWith("/send"))
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                var invocation = JObject.Parse(WebUtility.UrlDecode(body.Substring(body.IndexOf('=') + 1)));
                Invocations.Add(invocation);
                reply = new { I = invocation["I"] }; // a hub method result without a value
            }
            else
            {
                reply = path.EndsWith("/abort") ? new { } : null;
            }

            Respond(context.Response, reply);
        }

        private string NextMessageId() => "m-" + Interlocked.Increment(ref _messageId);

        private static void Respond(HttpListenerResponse response, object reply)
        {
            try
            {
                if (reply is null)
                {
                    response.StatusCode = 404;
                }
                else
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
                    response.ContentType = "application/json; charset=UTF-8";
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                response.Close();
            }
            catch (Exception) { } // the client went away
        }

        public void Dispose()
        {
            _toClient.CompleteAdding();
            _listener.Close();
        }
    }
}
