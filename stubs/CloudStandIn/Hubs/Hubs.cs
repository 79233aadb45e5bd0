// Stands in for the CalmeMex cloud's two SignalR hubs, served on one Kestrel: WebAppHub at /WebAppHub/signalr (the connectors) and
// UserMessagingHub at /UserMessagingHub (the users' programs); the cloud's requests and notices are typed on the stand-in's console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Models.Account;
using CalmeMex.Model.Common.UserMessagingHub;
using CalmeMex.Model.Common.V3Api;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudStandIn.Hubs
{
    public static class Hubs
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        // the cloud's requests to a connector: the arguments of actual<X> after the id, as the responders (004, 005, 014, 023) take
        // them, and the type of the answer
        private static readonly (string Name, Type[] Arguments, Type Answer)[] Requests =
        {
            ("LoginUser", new[] { typeof(string), typeof(string) }, typeof(LoginResult)),
            ("LoginUserEncrypted", new[] { typeof(string), typeof(string) }, typeof(LoginResult)),
            ("ChangePassword", new[] { typeof(string), typeof(string), typeof(string) }, typeof(ChangePasswordResult)),
            ("ChangePasswordEncrypted", new[] { typeof(string), typeof(string), typeof(string) }, typeof(ChangePasswordResult)),
            ("SetPassword", new[] { typeof(string), typeof(string) }, typeof(ChangePasswordResult)),
            ("SetPasswordEncrypted", new[] { typeof(string), typeof(string) }, typeof(ChangePasswordResult)),
            ("Unlock", new[] { typeof(string) }, typeof(ChangePasswordResult)),
            ("GetPersonKeyKey", new[] { typeof(string), typeof(string), typeof(string), typeof(int) }, typeof(string)),
            ("PreparePendingRoleShares", new[] { typeof(ADCSharingModel) }, typeof(ADCSharingModel)),
            ("FinaliseAdminShare", new[] { typeof(string) }, typeof(string)),
            ("NotifyPartyRsaReady", new[] { typeof(int) }, null),
            ("StartFullSync", new[] { typeof(int) }, typeof(DateTime)),
            ("WriteLogs", new[] { typeof(List<SyslogMessage>) }, typeof(bool)),
        };

        // the notices the users' programs register (009's HubProxyUpdateEvents, 024's BhoBackground, 002's MessagingHubListener)
        private static readonly (string Name, Type[] Arguments)[] Notices =
        {
            ("NotifyAccountAppAccessPolicyUnlocked", new[] { typeof(int) }),
            ("NotifyAttemptDataSetInstanceRoleInitialisation", new Type[0]),
            ("ObjNotifyDataSetInstanceUpdatedOrRoleAdded", new[] { typeof(NotifyParameters) }),
            ("NotifyDataSetInstanceDeleted", new[] { typeof(int) }),
            ("NotifyDataSetInstanceRoleAwaitingRsaDecryption", new[] { typeof(int), typeof(int) }),
            ("NotifyDataSetInstanceRoleUpdated", new[] { typeof(NotifyDataSetInstanceRoleUpdatedParameters) }),
            ("NotifyDataSetInstanceRoleRemoved", new[] { typeof(int) }),
            ("NotifyDataSetInstanceTemplateAdded", new[] { typeof(int) }),
            ("NotifyDataSetInstanceTemplateDeleted", new[] { typeof(int) }),
            ("ObjNotifySamlApplicationAdded", new[] { typeof(NotifyParameters) }),
            ("NotifySamlApplicationRemoved", new[] { typeof(int) }),
            ("NotifyUserSessionTerminated", new[] { typeof(string) }),
            ("NotifyAccountSettingsUpdated", new[] { typeof(List<AccountSettingModel>) }),
            ("NotifyDomainAccountListingRuleUpdated", new[] { typeof(DomainAccountListingRuleModel) }),
            ("NotifyDomainAccountListingRuleDeleted", new[] { typeof(int) }),
            ("NotifyAccountSettingProfileUpdated", new Type[0]),
            ("NotifyPasswordPolicyUpdated", new[] { typeof(PasswordPolicyModel) }),
            ("NotifyPasswordPolicyDeleted", new[] { typeof(int) }),
            ("notifyDisabledAndLogOut", new[] { typeof(string) }),
            ("LaunchDesktopBookmark", new[] { typeof(int) }),
            ("LoginFromWebAppSession", new[] { typeof(LoginResult3) }),
            ("BrowserExtensionPageLoaded", new[] { typeof(BrowserContentScriptUserAgentDetails) }),
        };

        private static IWebHost _host;

        /// <summary>
        /// Serves both hubs at hubUrl (e.g. http://127.0.0.1:5998/)
        /// </summary>
        public static void Start(string hubUrl)
        {
            _host = new WebHostBuilder()
                .UseKestrel()
                .UseUrls(hubUrl)
                .ConfigureServices(services => services.AddSignalR())
                .Configure(app =>
                {
                    app.Map(WebAppHub.Path, branch => branch.Run(WebAppHub.Handle));
                    app.UseSignalR(routes => routes.MapHub<UserMessagingHub>(UserMessagingHub.Path, options => options.Transports = HttpTransportType.LongPolling));
                })
                .Build();
            _host.Start();
            Console.WriteLine($"Hubs: WebAppHub at {hubUrl.TrimEnd('/')}{WebAppHub.Path}, UserMessagingHub at {hubUrl.TrimEnd('/')}{UserMessagingHub.Path}");
        }

        public static void Stop()
        {
            _host?.StopAsync(Timeout).Wait();
            _host?.Dispose();
            _host = null;
        }

        /// <summary>
        /// Runs a console line: Connectors, Users, reloadConfiguration &lt;accountDirectoryId&gt;, a request (LoginUser &lt;user&gt;
        /// &lt;password&gt; …) or a notice (&lt;Notice&gt; &lt;SystemUserIdentifier or *&gt; &lt;arguments&gt;); an argument is a word or JSON (a
        /// "string", {object} or [array]). What it answers; null when the line is none of these.
        /// </summary>
        public static string Command(string line)
        {
            List<JToken> words;
            try
            {
                words = Words(line);
            }
            catch (JsonException error)
            {
                return "not JSON: " + error.Message;
            }
            string name = words.FirstOrDefault()?.ToString();
            if (name is null)
                return null;
            words.RemoveAt(0);

            if (Is(name, "Connectors"))
                return string.Join(Environment.NewLine, WebAppHub.Connectors.Select(c => c.ToString()).DefaultIfEmpty("no connector is connected"));
            if (Is(name, "Users"))
                return string.Join(Environment.NewLine, UserMessagingHub.Users.Values.Select(u => u.ToString()).DefaultIfEmpty("no user is connected"));
            if (Is(name, "reloadConfiguration"))
                return Arguments(words, new[] { typeof(int) }, out object[] id)
                    ? $"reloadConfiguration sent to {WebAppHub.Broadcast("reloadConfiguration", id)} connector(s)"
                    : "usage: reloadConfiguration <accountDirectoryId>";

            foreach (var request in Requests.Where(r => Is(name, r.Name)))
            {
                if (!Arguments(words, request.Arguments, out object[] arguments))
                    return $"usage: {request.Name} {string.Join(" ", request.Arguments.Select(t => "<" + t.Name + ">"))}";
                try
                {
                    JToken answer = WebAppHub.Ask(request.Name,
                        request.Name == "StartFullSync" ? arguments : new object[0],
                        request.Name == "FinaliseAdminShare" ? new[] { null, arguments[0] } : arguments, // the faceplate reads its third
                        Timeout).Result;
                    return $"{request.Name}: {Describe(answer, request.Answer)}";
                }
                catch (AggregateException error)
                {
                    return $"{request.Name}: {error.InnerException.Message}";
                }
            }

            foreach (var notice in Notices.Where(n => Is(name, n.Name)))
            {
                string user = words.FirstOrDefault()?.ToString();
                if (user is null || !Arguments(words.Skip(1).ToList(), notice.Arguments, out object[] arguments))
                    return $"usage: {notice.Name} <SystemUserIdentifier or *> {string.Join(" ", notice.Arguments.Select(t => "<" + t.Name + ">"))}";
                var hub = _host.Services.GetRequiredService<IHubContext<UserMessagingHub>>();
                List<string> connections = UserMessagingHub.Users.Values.Where(u => user == "*" || u.SystemUserIdentifier == user).Select(u => u.ConnectionId).ToList();
                hub.Clients.Clients(connections).SendCoreAsync(notice.Name, arguments).Wait();
                return $"{notice.Name} sent to {connections.Count} connection(s)";
            }
            return null;
        }

        private static bool Is(string name, string command) => string.Equals(name, command, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The line's words: JSON values where they start with ", { or [, else words up to a space
        /// </summary>
        private static List<JToken> Words(string line)
        {
            var words = new List<JToken>();
            line = line ?? "";
            for (int at = 0; at < line.Length;)
            {
                if (char.IsWhiteSpace(line[at]))
                    at++;
                else if ("\"{[".IndexOf(line[at]) >= 0)
                {
                    var reader = new JsonTextReader(new StringReader(line.Substring(at)));
                    words.Add(JToken.ReadFrom(reader));
                    at += reader.LinePosition;
                }
                else
                {
                    int end = at;
                    while (end < line.Length && !char.IsWhiteSpace(line[end]))
                        end++;
                    words.Add(new JValue(line.Substring(at, end - at)));
                    at = end;
                }
            }
            return words;
        }

        /// <summary>
        /// Whether the words are values of these types (sent as typed: JSON objects keep their own member names)
        /// </summary>
        private static bool Arguments(List<JToken> words, Type[] types, out object[] arguments)
        {
            arguments = null;
            if (words.Count != types.Length)
                return false;
            try
            {
                arguments = words.Select((word, i) => word.Type == JTokenType.Object || word.Type == JTokenType.Array
                    ? word.ToObject(types[i]) != null ? word : null
                    : word.ToObject(types[i])).ToArray();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string Describe(JToken answer, Type type)
        {
            if (answer is null)
                return "done";
            if (type != null && type.IsEnum)
                return $"{Enum.ToObject(type, answer.ToObject<int>())} ({answer})";
            return answer.ToString(Formatting.None);
        }
    }
}
