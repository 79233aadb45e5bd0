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

namespace CalmeMex.Tests.Shared
{
    /// <summary>
    /// The CalmeMex API for a directory service under test: an HttpListener on 127.0.0.1 that records each call and answers it with a
    /// successful ApiBaseResponse, which the derived stand-in adapts to the routes its service calls
    /// </summary>
    public abstract class CloudApiStandIn : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<Call> _calls = new List<Call>();

        protected CloudApiStandIn()
        {
            int port = FreePort();
            Url = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "cloud stand-in" }.Start();
        }

        public string Url { get; }

        public class Call
        {
            public string Method;
            public string Route;
            public JObject Body;
            public WebHeaderCollection Headers;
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

        /// <summary>
        /// The answer to a call: the successful response as given, or another
        /// </summary>
        protected abstract JObject AnswerTo(Call call, JObject answer);

        private void Answer(HttpListenerContext context)
        {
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

            JObject answer = AnswerTo(call, new JObject { ["Successful"] = true, ["ResultStatus"] = 0, ["Timestamp"] = DateTime.UtcNow });

            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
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
