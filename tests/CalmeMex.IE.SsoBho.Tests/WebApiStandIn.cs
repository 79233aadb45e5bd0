using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace CalmeMex.IE.SsoBho.Tests
{
    /// <summary>
    /// The CalmeMex web API as far as the background needs it without a login: GetPermittedBHODomains answers; every other call is
    /// 404, which the background's web clients report as unsuccessful
    /// </summary>
    public sealed class WebApiStandIn : IDisposable
    {
        public const string PermittedBHODomains = "calmemex.com";

        private readonly HttpListener _listener = new HttpListener();

        public WebApiStandIn()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();

            Url = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Where it answers, without a closing slash (as the background's WebAppUrl)</summary>
        public string Url { get; }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }

                var found = context.Request.Url.AbsolutePath == "/api/v3/Service/GetPermittedBHODomains";
                var bytes = Encoding.UTF8.GetBytes(found ? "{\"Successful\":true,\"Payload\":\"" + PermittedBHODomains + "\"}" : "{}");
                context.Response.StatusCode = found ? 200 : 404;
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
