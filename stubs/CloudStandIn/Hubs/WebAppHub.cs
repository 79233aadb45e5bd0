// Stands in for the CalmeMex cloud's "WebAppHub" (an ASP.NET SignalR 2 hub, whose server is not served): the SignalR 2 wire
// protocol as far as the connectors' faceplate (004, Microsoft.AspNet.SignalR.Client 2.4.2, clientProtocol 2.1) uses it —
// negotiate, the serverSentEvents transport (connect, reconnect, start, send, abort) with keep-alives — as Kestrel middleware.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudStandIn.Hubs
{
    /// <summary>
    /// A connected connector, known by the headers its faceplate sends
    /// </summary>
    public sealed class Connector
    {
        internal readonly ConcurrentQueue<JObject> Outbox = new ConcurrentQueue<JObject>();
        internal readonly SemaphoreSlim Pending = new SemaphoreSlim(0);
        internal int Stream; // which connect/reconnect request streams to it
        internal volatile bool Aborted;

        public string ConnectionId { get; internal set; }
        public string Account { get; internal set; }
        public string Key { get; internal set; }
        public string AdcIdentifier { get; internal set; }
        public string AdcVersion { get; internal set; }
        public string SupportedFeatures { get; internal set; }

        public override string ToString() =>
            $"{ConnectionId}: Account={Account} AdcIdentifier={AdcIdentifier} AdcVersion={AdcVersion} SupportedFeatures={SupportedFeatures}";
    }

    /// <summary>
    /// The hub's end: negotiated connections, messages to them, and the cloud's requests (request&lt;X&gt; to every connector, the
    /// first acceptWork gets actual&lt;X&gt;, its respond&lt;X&gt; is the answer)
    /// </summary>
    public static class WebAppHub
    {
        public const string Path = "/WebAppHub/signalr";
        private static readonly TimeSpan KeepAlive = TimeSpan.FromSeconds(10);
        private static readonly ConcurrentDictionary<string, Connector> Connections = new ConcurrentDictionary<string, Connector>();
        private static readonly ConcurrentDictionary<string, Request> Requests = new ConcurrentDictionary<string, Request>();
        private static int _lastId;

        private sealed class Request
        {
            public readonly TaskCompletionSource<Connector> Accepted = new TaskCompletionSource<Connector>();
            public readonly TaskCompletionSource<JToken> Answer = new TaskCompletionSource<JToken>();
        }

        /// <summary>The connectors whose event stream is open</summary>
        public static IList<Connector> Connectors => Connections.Values.Where(c => !c.Aborted && c.Stream > 0).ToList();

        /// <summary>
        /// Sends the hub message method(args) to each connector
        /// </summary>
        public static int Broadcast(string method, params object[] args)
        {
            IList<Connector> connectors = Connectors;
            foreach (Connector connector in connectors)
                Send(connector, method, args);
            return connectors.Count;
        }

        /// <summary>
        /// The cloud's request: request&lt;name&gt;(id, requestArgs) to each connector, actual&lt;name&gt;(id, actualArgs) to the one that
        /// accepts it first; the result of its respond&lt;name&gt;(id[, result]) (null when it has none)
        /// </summary>
        public static async Task<JToken> Ask(string name, object[] requestArgs, object[] actualArgs, TimeSpan timeout)
        {
            string id = "request-" + Interlocked.Increment(ref _lastId);
            var request = new Request();
            Requests[id] = request;
            try
            {
                if (Broadcast("request" + name, new object[] { id }.Concat(requestArgs).ToArray()) == 0)
                    throw new InvalidOperationException("no connector is connected");
                if (await Task.WhenAny(request.Accepted.Task, Task.Delay(timeout)).ConfigureAwait(false) != request.Accepted.Task)
                    throw new TimeoutException($"no connector accepted request{name}");

                Send(request.Accepted.Task.Result, "actual" + name, new object[] { id }.Concat(actualArgs).ToArray());
                if (await Task.WhenAny(request.Answer.Task, Task.Delay(timeout)).ConfigureAwait(false) != request.Answer.Task)
                    throw new TimeoutException($"the connector did not respond{name}");
                return request.Answer.Task.Result;
            }
            finally
            {
                Requests.TryRemove(id, out _);
            }
        }

        private static void Send(Connector connector, string method, object[] args)
        {
            connector.Outbox.Enqueue(new JObject { ["H"] = "WebAppHub", ["M"] = method, ["A"] = JArray.FromObject(args) });
            connector.Pending.Release();
        }

        /// <summary>
        /// Answers a request under <see cref="Path"/>
        /// </summary>
        public static async Task Handle(HttpContext context)
        {
            HttpRequest request = context.Request;
            string action = request.Path.Value.Trim('/');
            string token = request.Query["connectionToken"];
            Connections.TryGetValue(token ?? "", out Connector connector);

            switch (action)
            {
                case "negotiate":
                    string connectionId = Guid.NewGuid().ToString();
                    Connections[connectionId] = new Connector { ConnectionId = connectionId };
                    await Json(context, new
                    {
                        Url = Path, ConnectionToken = connectionId, ConnectionId = connectionId, KeepAliveTimeout = 2 * KeepAlive.TotalSeconds,
                        DisconnectTimeout = 30.0, ConnectionTimeout = 110.0, TryWebSockets = false, ProtocolVersion = "2.1",
                        TransportConnectTimeout = 5.0, LongPollDelay = 0.0
                    });
                    break;
                case "connect" when connector != null && request.Query["transport"] == "serverSentEvents":
                case "reconnect" when connector != null && request.Query["transport"] == "serverSentEvents":
                    connector.Account = request.Headers["Account"];
                    connector.Key = request.Headers["Key"];
                    connector.AdcIdentifier = request.Headers["AdcIdentifier"];
                    connector.AdcVersion = request.Headers["AdcVersion"];
                    connector.SupportedFeatures = request.Headers["SupportedFeatures"];
                    await Stream(context, connector, action == "connect");
                    break;
                case "start" when connector != null:
                    await Json(context, new { Response = "started" });
                    break;
                case "send" when connector != null:
                    string form = await new System.IO.StreamReader(request.Body).ReadToEndAsync(); // form data=…, sent with no Content-Type
                    await Json(context, Received(connector, JObject.Parse(QueryHelpers.ParseQuery(form)["data"])));
                    break;
                case "abort" when connector != null:
                    Aborted(connector);
                    await Json(context, new { });
                    break;
                default:
                    context.Response.StatusCode = 404;
                    break;
            }
        }

        /// <summary>
        /// The event stream: "initialized", on connect the init message (S=1), then the hub's messages and keep-alives until the
        /// connector aborts, goes away or reconnects on another stream
        /// </summary>
        private static async Task Stream(HttpContext context, Connector connector, bool connect)
        {
            int stream = Interlocked.Increment(ref connector.Stream);
            context.Response.ContentType = "text/event-stream";
            Console.WriteLine($"WebAppHub: {(connect ? "connected" : "reconnected")} {connector}");
            CancellationToken aborted = context.RequestAborted;
            try
            {
                await Event(context, "initialized");
                if (connect)
                    await Event(context, JsonConvert.SerializeObject(new { C = MessageId(), S = 1, M = new object[0] }));
                while (!connector.Aborted && connector.Stream == stream && !aborted.IsCancellationRequested)
                {
                    var messages = new JArray();
                    if (await connector.Pending.WaitAsync(KeepAlive, aborted))
                    {
                        while (connector.Outbox.TryDequeue(out JObject message))
                            messages.Add(message);
                    }
                    await Event(context, messages.Count == 0 ? "{}" : JsonConvert.SerializeObject(new { C = MessageId(), M = messages }));
                }
            }
            catch (Exception) when (aborted.IsCancellationRequested || connector.Aborted) { } // it went away
            catch (System.IO.IOException) { }
            finally
            {
                if (connector.Stream == stream && !connector.Aborted)
                    Aborted(connector);
            }
        }

        private static void Aborted(Connector connector)
        {
            if (connector.Aborted)
                return;
            connector.Aborted = true;
            connector.Pending.Release();
            Connections.TryRemove(connector.ConnectionId, out _);
            Console.WriteLine($"WebAppHub: disconnected {connector}");
        }

        /// <summary>
        /// A hub invocation {"H":hub,"M":method,"A":[args],"I":n} sent by the connector: acceptWork(id) and respond&lt;X&gt;(id[, result])
        /// settle the request they name; the answer carries no result
        /// </summary>
        private static object Received(Connector connector, JObject invocation)
        {
            string method = (string)invocation["M"];
            var args = (JArray)invocation["A"] ?? new JArray();
            if (args.Count > 0 && Requests.TryGetValue((string)args[0] ?? "", out Request request))
            {
                if (string.Equals(method, "acceptWork", StringComparison.OrdinalIgnoreCase))
                    request.Accepted.TrySetResult(connector);
                else if (method.StartsWith("respond", StringComparison.OrdinalIgnoreCase) && request.Accepted.Task.IsCompleted && request.Accepted.Task.Result == connector)
                    request.Answer.TrySetResult(args.Count > 1 ? args[1] : null);
            }
            return new { I = (string)invocation["I"] };
        }

        private static string MessageId() => "d-" + Interlocked.Increment(ref _lastId);

        private static async Task Event(HttpContext context, string data)
        {
            byte[] bytes = Encoding.UTF8.GetBytes("data: " + data + "\n\n");
            await context.Response.Body.WriteAsync(bytes, 0, bytes.Length, context.RequestAborted);
            await context.Response.Body.FlushAsync(context.RequestAborted);
        }

        private static Task Json(HttpContext context, object reply)
        {
            context.Response.ContentType = "application/json; charset=UTF-8";
            return context.Response.WriteAsync(JsonConvert.SerializeObject(reply));
        }
    }
}
