// Stand-in for the Microsoft Graph service (v1.0), which cannot be had here: an HttpMessageHandler for GraphServiceClient that answers
// the calls of the Entra directory sync (023's GraphHelper) from a tenant described in a JSON file: its users, groups and administrative
// units, the members of each, and the page size the service pages its lists by. Lists page with @odata.nextLink ($skiptoken), $top and
// $select apply, $filter takes displayName eq '…', members carry @odata.type; an unknown object is a Graph 404 error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GraphStandIn
{
    /// <summary>
    /// The tenant file is GRAPH_STANDIN_TENANT, or tenant.json beside this assembly; it is read at each call, so it may change between calls
    /// </summary>
    public sealed class GraphStandInHandler : HttpMessageHandler
    {
        public const string TenantVariable = "GRAPH_STANDIN_TENANT";

        private const string ServiceRoot = "https://graph.microsoft.com/v1.0/";

        // the tenant's lists as the URL names them, and the @odata.type of their objects
        private static readonly Dictionary<string, string> Kinds = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["users"] = "#microsoft.graph.user",
            ["groups"] = "#microsoft.graph.group",
            ["directory/administrativeUnits"] = "#microsoft.graph.administrativeUnit"
        };

        private readonly string _tenantFile;

        public GraphStandInHandler()
        {
        }

        public GraphStandInHandler(string tenantFile)
        {
            _tenantFile = tenantFile;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            return Task.FromResult(Answer(request));
        }

        private HttpResponseMessage Answer(HttpRequestMessage request)
        {
            Uri uri = request.RequestUri;
            if (!uri.AbsoluteUri.StartsWith(ServiceRoot, StringComparison.OrdinalIgnoreCase))
                return Error(HttpStatusCode.NotFound, "BadRequest", $"Invalid version or resource: {uri.AbsolutePath}");
            if (request.Method != HttpMethod.Get)
                return Error(HttpStatusCode.MethodNotAllowed, "Request_BadRequest", $"The stand-in only reads the tenant; {request.Method} is not served.");

            string tenantFile = _tenantFile ?? Environment.GetEnvironmentVariable(TenantVariable)
                ?? Path.Combine(Path.GetDirectoryName(typeof(GraphStandInHandler).Assembly.Location), "tenant.json");
            JObject tenant = JObject.Parse(File.ReadAllText(tenantFile));
            Dictionary<string, string> query = Query(uri);
            string path = uri.AbsolutePath.Substring(new Uri(ServiceRoot).AbsolutePath.Length).Trim('/');

            // a list: users, groups, directory/administrativeUnits
            if (Kinds.TryGetValue(path, out string _))
                return List(tenant, uri, query, Objects(tenant, path), path, withType: false);

            // an object of a list, or its members (all, or cast to graph.group or graph.user)
            Match match = Regex.Match(path, @"^(users|groups|directory/administrativeUnits)/([^/]+)(/members(/graph\.(group|user))?)?$", RegexOptions.IgnoreCase);
            if (!match.Success)
                return Error(HttpStatusCode.BadRequest, "BadRequest", $"Resource not found for the segment '{path}'.");
            string kind = match.Groups[1].Value, id = Uri.UnescapeDataString(match.Groups[2].Value);
            JObject found = Objects(tenant, kind).FirstOrDefault(o => string.Equals((string)o["id"], id, StringComparison.OrdinalIgnoreCase));
            if (found == null)
                return Error(HttpStatusCode.NotFound, "Request_ResourceNotFound", $"Resource '{id}' does not exist or one of its queried reference-property objects are not present.");
            if (!match.Groups[3].Success)
                return Json(HttpStatusCode.OK, Shape(found, kind, query, withType: false, context: $"{kind}/$entity"));

            string cast = match.Groups[5].Success ? match.Groups[5].Value.ToLowerInvariant() + "s" : null;
            IEnumerable<JObject> members = ((JArray)found["members"] ?? new JArray()).Select(member => (string)member)
                .Select(memberId => Kinds.Keys.Select(k => new { Kind = k, Object = Objects(tenant, k).FirstOrDefault(o => (string)o["id"] == memberId) })
                    .FirstOrDefault(m => m.Object != null))
                .Where(m => m != null && (cast == null || m.Kind == cast))
                .Select(m => Shape(m.Object, m.Kind, query, withType: true));
            return List(tenant, uri, query, members, cast == null ? "directoryObjects" : cast, withType: null);
        }

        private static IEnumerable<JObject> Objects(JObject tenant, string kind)
        {
            string name = kind.Split('/').Last();
            JProperty list = tenant.Properties().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            return ((JArray)list?.Value ?? new JArray()).OfType<JObject>();
        }

        /// <summary>
        /// One page of the list, filtered; a further page is named by @odata.nextLink, this URL with the $skiptoken of its first item
        /// </summary>
        private static HttpResponseMessage List(JObject tenant, Uri uri, Dictionary<string, string> query, IEnumerable<JObject> items, string context, bool? withType)
        {
            if (query.TryGetValue("$filter", out string filter))
            {
                Match match = Regex.Match(filter.Trim(), @"^displayName\s+eq\s+'((?:[^']|'')*)'$", RegexOptions.IgnoreCase);
                if (!match.Success)
                    return Error(HttpStatusCode.BadRequest, "Request_UnsupportedQuery", $"The stand-in filters only on displayName eq '…', not on: {filter}");
                string displayName = match.Groups[1].Value.Replace("''", "'");
                items = items.Where(o => string.Equals((string)o["displayName"], displayName, StringComparison.OrdinalIgnoreCase));
            }

            int pageSize = query.TryGetValue("$top", out string top) ? int.Parse(top) : (int?)tenant["pageSize"] ?? 100;
            int skip = query.TryGetValue("$skiptoken", out string token) ? int.Parse(token) : 0;
            List<JObject> all = items.ToList();

            var page = new JObject
            {
                ["@odata.context"] = ServiceRoot + "$metadata#" + context,
                ["value"] = new JArray(all.Skip(skip).Take(pageSize).Select(o => withType == null ? o : Shape(o, context, query, withType.Value)))
            };
            if (skip + pageSize < all.Count)
            {
                query["$skiptoken"] = (skip + pageSize).ToString();
                page["@odata.nextLink"] = uri.GetLeftPart(UriPartial.Path) + "?" + string.Join("&", query.Select(q => q.Key + "=" + Uri.EscapeDataString(q.Value)));
            }
            return Json(HttpStatusCode.OK, page);
        }

        /// <summary>
        /// The object as Graph gives it: its properties (those $select names, if any), without the tenant file's member list
        /// </summary>
        private static JObject Shape(JObject item, string kind, Dictionary<string, string> query, bool withType, string context = null)
        {
            string[] select = query.TryGetValue("$select", out string names) ? names.Split(',').Select(n => n.Trim()).ToArray() : null;
            var shaped = new JObject();
            if (context != null)
                shaped["@odata.context"] = ServiceRoot + "$metadata#" + context;
            if (withType)
                shaped["@odata.type"] = Kinds[kind];
            foreach (JProperty property in item.Properties().Where(p => p.Name != "members"))
            {
                if (select == null || select.Contains(property.Name, StringComparer.OrdinalIgnoreCase))
                    shaped[property.Name] = property.Value;
            }
            return shaped;
        }

        private static Dictionary<string, string> Query(Uri uri)
        {
            var query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string name = Uri.UnescapeDataString((equals < 0 ? pair : pair.Substring(0, equals)).Replace('+', ' '));
                query[name] = equals < 0 ? "" : Uri.UnescapeDataString(pair.Substring(equals + 1).Replace('+', ' '));
            }
            return query;
        }

        private static HttpResponseMessage Error(HttpStatusCode status, string code, string message)
        {
            return Json(status, new JObject
            {
                ["error"] = new JObject
                {
                    ["code"] = code,
                    ["message"] = message,
                    ["innerError"] = new JObject { ["date"] = DateTime.UtcNow.ToString("s"), ["request-id"] = Guid.NewGuid().ToString() }
                }
            });
        }

        private static HttpResponseMessage Json(HttpStatusCode status, JObject body)
        {
            return new HttpResponseMessage(status)
            {
                Content = new StringContent(body.ToString(Formatting.None), Encoding.UTF8, "application/json")
            };
        }
    }
}
