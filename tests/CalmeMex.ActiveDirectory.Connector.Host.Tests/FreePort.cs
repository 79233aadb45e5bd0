using System.Net;
using System.Net.Sockets;

namespace CalmeMex.ActiveDirectory.Connector.Host.Tests
{
    internal static class FreePort
    {
        /// <summary>
        /// A port on 127.0.0.1 that nothing listens on
        /// </summary>
        public static int Next()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }
    }
}
