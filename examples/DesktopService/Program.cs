using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using CalmeMex.Desktop.Service;
using CalmeMex.Desktop.Service.NamedPipes;
using CalmeMex.Desktop.Service.NamedPipes.Payloads;
using CalmeMex.Desktop.Service.ServiceProvider;
using CalmeMex.Model.Common.DesktopClient;
using NamedPipeWrapper;

namespace CalmeMex.Examples.DesktopService
{
    /// <summary>
    /// 025's services in a program: a desktop service that, asked for its status on 025's pipe server (CalmeMexDesktopService_&lt;user&gt;),
    /// logs the Windows user on (LogonService with the AD Connector logon provider, which calls AdcService) against the web API given as
    /// the first argument, loads the user's bookmarks (BookmarkService with the live provider) and answers; and the client's part, as the
    /// manager app plays it: it connects to the pipe, sends a ServiceStatus request and prints the answer.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var apiUrl = args.Length > 0 ? args[0] : "http://127.0.0.1:9/";
            var pipeName = "CalmeMexDesktopService_" + Environment.UserName;

            using (var server = new MIMEVELPipeServer(pipeName))
            {
                server.ClientMessageReceived += (sender, envelope) =>
                {
                    if (envelope is MessageEnvelope<ServiceStatusBody> status)
                    {
                        AnswerStatusAsync(status.Body, apiUrl).Wait();
                        server.SendToClients(status);
                    }
                };
                server.StartServer();

                var client = new NamedPipeClient<MessageEnvelope>(pipeName);
                var answers = new BlockingCollection<MessageEnvelope>();
                client.ServerMessage += (connection, message) => answers.Add(message);
                client.Start();
                client.WaitForConnection(5000);
                client.PushMessage(new MessageEnvelope<ServiceStatusBody> { Body = new ServiceStatusBody() });

                if (answers.TryTake(out var answer, 60000) && answer is MessageEnvelope<ServiceStatusBody> reply)
                    Console.WriteLine($"Client: user logged in {reply.Body.UserLoggedIn} ({reply.Body.LoggedInUsername}), bookmarks ready {reply.Body.BookmarksReady}, {reply.Body.NumberOfBookmarks} bookmarks");
                else
                    Console.WriteLine("Client: no answer from the service");
                client.Stop();
            }
        }

        private static async Task AnswerStatusAsync(ServiceStatusBody status, string apiUrl)
        {
            var logon = new LogonService(new AdLoginWithAdcProvider());
            logon.UserContext.LogonType = AdDesktopLogonType.Desktop3;
            logon.UserContext.ServiceUri = apiUrl;
            var userContext = await logon.LogonAsync(online: true).ConfigureAwait(false);
            Console.WriteLine($"Service: logon of the Windows user {(userContext.LoginResult.Successful ? "succeeded" : "failed")}: {userContext.LoginResult.Result}");

            var bookmarks = new BookmarkService(userContext, "LiveBookmarkProvider", true);
            await bookmarks.LoadUserDataAsync(userContext, true).ConfigureAwait(false);
            Console.WriteLine($"Service: bookmarks: {bookmarks.UserDataCache.MessageToUser}");

            status.UserLoggedIn = userContext.LoginResult.Successful;
            status.LoggedInUsername = userContext.LoginResult.UserName;
            status.BookmarksReady = bookmarks.UserDataCache.IsValid;
            status.NumberOfBookmarks = bookmarks.AllBookmarks.Count;
        }
    }
}
