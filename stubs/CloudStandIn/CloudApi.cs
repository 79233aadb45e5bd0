// Stands in for the CalmeMex cloud's web API (the web app's /api routes), which can't be had: an HttpListener that answers the
// routes the programs call as ApiBaseResponse JSON from the data file and from what the programs posted, records and prints each call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudStandIn
{
    /// <summary>
    /// The cloud's web API: each route (path, any verb) has a handler that gives the answer's Payload or a whole answer
    /// </summary>
    public partial class CloudApi : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<Call> _calls = new List<Call>();
        private readonly Dictionary<string, Func<Call, JToken>> _routes = new Dictionary<string, Func<Call, JToken>>(StringComparer.OrdinalIgnoreCase);
        private readonly TextWriter _log;

        /// <summary>On a free port of 127.0.0.1, with no data and no output (as the tests use it)</summary>
        public CloudApi() : this($"http://127.0.0.1:{FreePort()}/", new JObject(), null)
        {
        }

        public CloudApi(string url, JObject data, TextWriter log)
        {
            Data = data;
            _log = log;
            AddDirectoryRoutes();
            AddVaultRoutes();
            AddLoginRoutes();
            Url = url.TrimEnd('/');
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "cloud stand-in" }.Start();
        }

        /// <summary>Starts the API at the URL with the data of the file, printing each call on standard output</summary>
        public static CloudApi Start(string url, string dataFile) =>
            new CloudApi(url, JObject.Parse(File.ReadAllText(dataFile)), Console.Out);

        /// <summary>Where it answers, without a closing slash</summary>
        public string Url { get; }

        /// <summary>The account, its users and bookmarks, the connectors' metadata: the data file, and what the programs posted</summary>
        public JObject Data { get; }

        public class Call
        {
            public string Method;
            public string Route;
            public JObject Body;
            public WebHeaderCollection Headers;
            /// <summary>What the answer was, in short, for the output</summary>
            public string Result;
            /// <summary>The answer's HTTP status, which a handler may set</summary>
            public int Status = 200;
        }

        public List<Call> Calls
        {
            get
            {
                lock (_calls)
                    return _calls.ToList();
            }
        }

        public List<Call> CallsTo(string route) => Calls.Where(c => c.Route == route).ToList();

        public void Clear()
        {
            lock (_calls)
                _calls.Clear();
        }

        /// <summary>
        /// Waits (bounded) until the route has been called count times
        /// </summary>
        public void WaitFor(string route, int count = 1, int seconds = 60)
        {
            Wait(() => CallsTo(route).Count >= count, seconds, $"{count} call(s) to {route}; calls so far: " + string.Join(", ", Calls.Select(c => c.Route)));
        }

        public static void Wait(Func<bool> condition, int seconds, string what)
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException("Waited " + seconds + " s for " + what);
                Thread.Sleep(50);
            }
        }

        public static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        /// <summary>A whole answer, not a Payload</summary>
        public sealed class Reply : JObject
        {
        }

        /// <summary>A successful answer</summary>
        public static JObject Ok(JToken payload = null, int resultStatus = 0)
        {
            var answer = new Reply { ["Successful"] = true, ["ResultStatus"] = resultStatus, ["Timestamp"] = DateTime.UtcNow };
            if (payload != null)
                answer["Payload"] = payload;
            return answer;
        }

        public static JObject Refused(string why) =>
            new Reply { ["Successful"] = false, ["ResultStatus"] = -1, ["Result"] = why, ["Comments"] = new JArray(why), ["Timestamp"] = DateTime.UtcNow };

        /// <summary>
        /// Answers the route (a path, as "/api/v3/ad/FullSyncStart", or a path's start ending in "/"); the handler gives the Payload,
        /// or a whole answer: Ok, Refused or JRaw
        /// </summary>
        protected void On(string route, Func<Call, JToken> handler) => _routes[route] = handler;

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        /// <summary>When set, takes each request that no route answers, before its body is read; it answers it and returns true, or leaves it (404)</summary>
        public Func<HttpListenerContext, bool> Unrouted { get; set; }

        private string RouteOf(string path) => _routes.Keys.FirstOrDefault(r => r.Equals(path, StringComparison.OrdinalIgnoreCase))
            ?? _routes.Keys.FirstOrDefault(r => r.EndsWith("/") && path.StartsWith(r, StringComparison.OrdinalIgnoreCase));

        private void Answer(HttpListenerContext context)
        {
            string route = RouteOf(context.Request.Url.AbsolutePath);
            if (route == null && Unrouted?.Invoke(context) == true)
                return;
            string text;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                text = reader.ReadToEnd();
            var call = new Call
            {
                Method = context.Request.HttpMethod,
                Route = context.Request.Url.AbsolutePath,
                Body = text.StartsWith("{") ? JObject.Parse(text) : new JObject(),
                Headers = (WebHeaderCollection)context.Request.Headers
            };
            lock (_calls)
                _calls.Add(call);

            JToken answer;
            int status = 200;
            if (route == null)
            {
                status = 404;
                answer = Refused("No such route");
            }
            else
            {
                try
                {
                    answer = _routes[route](call);
                    status = call.Status;
                    if (!(answer is Reply) && !(answer is JRaw))
                        answer = Ok(answer);
                }
                catch (Exception e)
                {
                    status = 500;
                    answer = Refused(e.Message);
                }
            }
            if (call.Result == null)
                call.Result = (bool?)(answer as JObject)?["Successful"] == false ? "refused: " + answer["Result"] : "ok";
            _log?.WriteLine($"{DateTime.Now:HH:mm:ss} {call.Method} {call.Route} -> {status} {call.Result}");

            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }
}
