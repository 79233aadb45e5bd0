// Stands in for the CalmeMex cloud's "UserMessagingHub" (ASP.NET Core SignalR): the users' programs (002, 009, 024) connect with
// their session's signature in the query and only receive notices; they call no hub method.
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;

namespace CloudStandIn.Hubs
{
    /// <summary>
    /// A user's connection, known by its query: SystemUserIdentifier, sig (the session's signature), UserSessionId
    /// </summary>
    public sealed class User
    {
        public string ConnectionId { get; internal set; }
        public string SystemUserIdentifier { get; internal set; }
        public string Signature { get; internal set; }
        public string UserSessionId { get; internal set; }

        public override string ToString() =>
            $"{ConnectionId}: SystemUserIdentifier={SystemUserIdentifier} UserSessionId={UserSessionId} sig={Signature}";
    }

    public sealed class UserMessagingHub : Hub
    {
        public const string Path = "/UserMessagingHub";

        internal static readonly ConcurrentDictionary<string, User> Users = new ConcurrentDictionary<string, User>();

        public override Task OnConnectedAsync()
        {
            IQueryCollection query = Context.GetHttpContext().Request.Query;
            var user = new User
            {
                ConnectionId = Context.ConnectionId,
                SystemUserIdentifier = query["SystemUserIdentifier"],
                Signature = query["sig"],
                UserSessionId = query["UserSessionId"]
            };
            Users[user.ConnectionId] = user;
            Console.WriteLine($"UserMessagingHub: connected {user}");
            return base.OnConnectedAsync();
        }

        public override Task OnDisconnectedAsync(Exception exception)
        {
            if (Users.TryRemove(Context.ConnectionId, out User user))
                Console.WriteLine($"UserMessagingHub: disconnected {user}");
            return base.OnDisconnectedAsync(exception);
        }
    }
}
