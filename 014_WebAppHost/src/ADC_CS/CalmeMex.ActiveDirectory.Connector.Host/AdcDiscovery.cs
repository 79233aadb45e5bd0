using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CalmeMex.Logging;

namespace CalmeMex.ActiveDirectory.Connector.Host
{
    /// <summary>
    /// Answers discovery datagrams on the local network so that clients can locate this connector.
    /// </summary>
    public static class AdcDiscovery
    {
		/// <summary>
		/// ADC Discovery Service - responds to UDP messages for web components and systems from the same subnet to locate ADC
		/// </summary>
		/// <param name="broadcastPort">Port to listen for messages</param>
		/// <param name="adcProtocol">Protocol "http", "https" and what have you</param>
		/// <param name="adcPort">Port on which this ADC instance is available</param>
		public static void MakeDiscoverable(int broadcastPort, string adcProtocol, int adcPort)
        {
            // Runs in the background and returns at once. Startup failures such as a port already
            // in use are logged, not thrown.
            Task.Run(async () =>
            {
                try
                {
                    // UDP Service on `broadcastPort`
                    using (System.Net.Sockets.UdpClient udpClient = new System.Net.Sockets.UdpClient(broadcastPort))
                    {
                        udpClient.EnableBroadcast = true;
						_logger.Info($"ADC UDP Discovery Service listening on port {broadcastPort}.");

						// The loop only ends through an exception, which logs and stops the
						// service for good.
						while (true)
                        {
                            var remoteEp = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);
                            byte[] data;
                            try
                            {
                                data = udpClient.Receive(ref remoteEp); // blocks
                            }
                            catch (System.Net.Sockets.SocketException ex) when (ex.SocketErrorCode == System.Net.Sockets.SocketError.ConnectionReset)
                            {
                                continue; // the last answer's receiver had gone
                            }

                            // Matching is exact, case-sensitive and ASCII. Any other payload is
                            // logged and gets no reply.
                            var request = System.Text.Encoding.ASCII.GetString(data);
                            // get the host name and port from here
                            if (request == "QueryADC")
                            {
								// protocol becomes a variable.
                                var returnMessage = $"{adcProtocol}:{adcPort}";
                                // The reply has the form "protocol:port", e.g. "https:8443". The
                                // host is taken by the client from the sender address.
                                var data2 = System.Text.Encoding.ASCII.GetBytes(returnMessage);
                                udpClient.Send(data2, data2.Length, remoteEp);
								_logger.Trace($"Received {request} from {remoteEp.Address} sending {returnMessage}.");
                            }
		                    else
		                    {
			                    _logger.Trace($"Received {request} from {remoteEp.Address}.  Request string not supported.");
		                    }
						}
					}
                }
                catch (System.Exception ex)
                {
                    _logger.Error(ex, $"ADC UDP Discovery Service on port {broadcastPort} stopped.");
                }
            });
        }

	    private static readonly ILogger _logger = new EnhancedDesktopLogger();

	}
}
