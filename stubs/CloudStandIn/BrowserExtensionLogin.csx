// Stands in for the browser extension (not in the repository) logging the desktop agent (002) in from the user's web session: it asks the
// cloud stand-in for the session's LoginResult3, adds the person key's key (which the web app hands the extension), and sends it to the agent's
// local hub (LoginFromWebAppSession). Run it with Mono's csharp from the agent's folder, with the agent's HOME (its HKCU holds the hub's port):
//   CLOUD=http://127.0.0.1:5999/ DATA=<stand-in folder>/cloud.json csharp <this file>     (the first session of the data file is used)
LoadAssembly("Microsoft.AspNetCore.SignalR.Client.dll");
LoadAssembly("Microsoft.AspNetCore.SignalR.Client.Core.dll");
LoadAssembly("Microsoft.AspNetCore.Http.Connections.Client.dll");
LoadAssembly("Newtonsoft.Json.dll");
LoadAssembly("CalmeMex.Model.Common.dll");
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json.Linq;

var data = JObject.Parse(System.IO.File.ReadAllText(Environment.GetEnvironmentVariable("DATA")));
var session = data["Sessions"][0];
var user = data["Users"].First(u => (int)u["SystemUserId"] == (int)session["SystemUserId"]);
var web = new System.Net.WebClient();
web.Headers["Content-Type"] = "application/json";
var request = new JObject { ["SessionIdentifier"] = session["SessionIdentifier"], ["UserSessionId"] = session["UserSessionId"], ["SystemUserIdentifier"] = user["SystemUserIdentifier"] };
var answer = JObject.Parse(web.UploadString(new Uri(new Uri(Environment.GetEnvironmentVariable("CLOUD") ?? "http://127.0.0.1:5999/"), "api/v3/account/GetLoginResultFromSession"), "FETCH", request.ToString()));
if ((bool?)answer["Successful"] != true) { print($"The cloud stand-in refused the session {session["SessionIdentifier"]}: {answer["Result"]}"); Environment.Exit(1); }
var login = (JObject)answer["Payload"];
login["ClearPersonKeyKey"] = user["PersonKeyKey"];
var port = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\CalmeMex").GetValue("SignalRPort");
var hub = new HubConnectionBuilder().WithUrl($"http://127.0.0.1:{port}/signalr").Build();
hub.StartAsync().Wait();
hub.InvokeAsync("LoginFromWebAppSession", login.ToObject<CalmeMex.Model.Common.V3Api.LoginResult3>()).Wait();
print($"LoginFromWebAppSession sent to the agent's hub on port {port} for {login["UserName"]}");
System.Threading.Thread.Sleep(10000); // the agent logs out when the extension goes away
