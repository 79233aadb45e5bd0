using System.Runtime.CompilerServices;

namespace Microsoft.AspNetCore.SignalR.Client
{
    /// <summary>
    /// Stands in for HubConnectionState of the SignalR client 3.0 and later, which the 1.2.x client (the line of the agent's in-process hub) lacks
    /// </summary>
    public enum HubConnectionState
    {
        Disconnected,
        Connected,
        Connecting,
        Reconnecting
    }
}

namespace CalmeMex.DesktopAgent.SystrayApp.SystemMonitor
{
    using Microsoft.AspNetCore.SignalR.Client;

    /// <summary>
    /// Stands in for HubConnection.State of the later clients: the state that the connection's owner (MessagingHubListener) records as it connects, reconnects and closes
    /// </summary>
    public static class HubConnectionStateExtensions
    {
        private static readonly ConditionalWeakTable<HubConnection, StrongBox<HubConnectionState>> States = new ConditionalWeakTable<HubConnection, StrongBox<HubConnectionState>>();

        extension(HubConnection connection)
        {
            public HubConnectionState State => States.TryGetValue(connection, out var state) ? state.Value : HubConnectionState.Disconnected;
        }

        internal static void SetState(this HubConnection connection, HubConnectionState state)
        {
            States.GetValue(connection, _ => new StrongBox<HubConnectionState>()).Value = state;
        }
    }
}
