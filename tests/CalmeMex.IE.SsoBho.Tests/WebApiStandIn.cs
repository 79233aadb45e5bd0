using System;
using System.Net;
using CalmeMex.Tests.Shared;

namespace CalmeMex.IE.SsoBho.Tests
{
    /// <summary>
    /// The CalmeMex web API as far as the background needs it without a login: GetPermittedBHODomains answers; every other call is
    /// 404, which the background's web clients report as unsuccessful
    /// </summary>
    public sealed class WebApiStandIn : IDisposable
    {
        public const string PermittedBHODomains = "calmemex.com";

        private readonly LoopbackServer _server;

        public WebApiStandIn()
        {
            _server = new LoopbackServer(Answer);
            Url = $"http://127.0.0.1:{_server.Uri.Port}";
        }

        /// <summary>Where it answers, without a closing slash (as the background's WebAppUrl)</summary>
        public string Url { get; }

        private static (int status, string body) Answer(HttpListenerRequest request, string body)
        {
            var found = request.Url.AbsolutePath == "/api/v3/Service/GetPermittedBHODomains";
            return found ? (200, "{\"Successful\":true,\"Payload\":\"" + PermittedBHODomains + "\"}") : (404, "{}");
        }

        public void Dispose()
        {
            _server.Dispose();
        }
    }
}
