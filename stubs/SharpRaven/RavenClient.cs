// Stand-in for SharpRaven's RavenClient (SharpRaven is not served by NuGet): sends each captured event,
// with the breadcrumbs added before it, to the Sentry store endpoint that the DSN names.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using SharpRaven.Data;

namespace SharpRaven
{
    public class RavenClient
    {
        private readonly Uri _storeUri;
        private readonly string _authHeader;
        private readonly List<Breadcrumb> _breadcrumbs = new List<Breadcrumb>();
        private static readonly HttpClient Http = new HttpClient();

        /// <param name="dsn">https://publicKey@host/projectId</param>
        public RavenClient(string dsn)
        {
            var uri = new Uri(dsn);
            string projectId = uri.AbsolutePath.Trim('/');
            _storeUri = new Uri($"{uri.Scheme}://{uri.Authority}/api/{projectId}/store/");
            _authHeader = $"Sentry sentry_version=7, sentry_client=CalmeMex-SharpRaven-StandIn/1.0, sentry_key={uri.UserInfo.Split(':')[0]}";
        }

        public string Release { get; set; }

        public IDictionary<string, string> Tags { get; } = new Dictionary<string, string>();

        public void AddTrail(Breadcrumb breadcrumb)
        {
            lock (_breadcrumbs) _breadcrumbs.Add(breadcrumb);
        }

        /// <summary>Sends the event; returns its id, or null when Sentry could not be reached</summary>
        public string Capture(SentryEvent sentryEvent)
        {
            string eventId = Guid.NewGuid().ToString("N");
            object[] breadcrumbs;
            lock (_breadcrumbs)
            {
                breadcrumbs = _breadcrumbs.ConvertAll(b => (object)new { category = b.Category, message = b.Message, level = b.Level.ToString().ToLowerInvariant() }).ToArray();
                _breadcrumbs.Clear();
            }

            var body = new
            {
                event_id = eventId,
                timestamp = DateTime.UtcNow.ToString("s"),
                level = sentryEvent.Level.ToString().ToLowerInvariant(),
                platform = "csharp",
                release = Release,
                tags = Tags,
                message = sentryEvent.Message,
                exception = sentryEvent.Exception == null ? null : new[] { new { type = sentryEvent.Exception.GetType().FullName, value = sentryEvent.Exception.Message } },
                breadcrumbs = new { values = breadcrumbs },
            };

            var request = new HttpRequestMessage(HttpMethod.Post, _storeUri)
            {
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };
            request.Headers.TryAddWithoutValidation("X-Sentry-Auth", _authHeader);
            try
            {
                return Http.SendAsync(request).Result.IsSuccessStatusCode ? eventId : null;
            }
            catch (AggregateException)
            {
                return null;
            }
        }
    }
}
