using System;
using System.Collections.Concurrent;
using System.Net;
using CalmeMex.Tests.Shared;
using Newtonsoft.Json;

namespace CalmeMex.Android.Tests
{
    /// <summary>
    /// The web API's session check on a LoopbackServer (an HttpListener on 127.0.0.1, a free port): FETCH /api/v3/SystemUser/GetLoggedInSystemUserIdentity
    /// answers 200 with the user's identity for a session it knows; any call with another session (SessionIdentifier, or the HMAC signing key a
    /// unified call carries) gets 401, as 003's ResponseMessageWrapper.WrapUnauthorized.
    /// </summary>
    public sealed class SessionServer : IDisposable
    {
        public const string SessionCheck = "api/v3/SystemUser/GetLoggedInSystemUserIdentity";

        private readonly LoopbackServer _server;

        public SessionServer(string validSessionIdentifier)
        {
            ValidSessionIdentifier = validSessionIdentifier;
            _server = new LoopbackServer(Answer);
        }

        public Uri Uri => _server.Uri;

        public string ValidSessionIdentifier { get; }

        /// <summary>
        /// "METHOD path sessionIdentifier" of each request
        /// </summary>
        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        private (int status, string body) Answer(HttpListenerRequest request, string body)
        {
            string path = request.Url.AbsolutePath.TrimStart('/');
            dynamic message = JsonConvert.DeserializeObject<dynamic>(body);
            string sessionIdentifier = (string)message?.SessionIdentifier ?? (string)message?.HmacSigningKey;
            Requests.Enqueue($"{request.HttpMethod} {path} {sessionIdentifier}");

            int status;
            object answer;
            if (sessionIdentifier != ValidSessionIdentifier)
            {
                status = 401;
                answer = new { Successful = false, Result = "Unauthorized" };
            }
            else if (!string.Equals(path, SessionCheck, StringComparison.OrdinalIgnoreCase))
            {
                status = 404;
                answer = new { Successful = false, Result = "NotFound" };
            }
            else
            {
                status = 200;
                answer = new { Successful = true, Payload = new { Username = "alice", AccountId = 3, SystemUserId = 12 } };
            }

            return (status, JsonConvert.SerializeObject(answer));
        }

        public void Dispose()
        {
            _server.Dispose();
        }
    }
}
