using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CalmeMex.Logging;
using NUnit.Framework;
using SyslogMessage = CalmeMex.Model.Common.Models.SyslogMessage;
using TransportType = CalmeMex.Logging.TransportType;

namespace CalmeMex.ActiveDirectory.Connector.Host.Tests
{
    public class SyslogResponderTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        [Test]
        public void WriteLogsSendsRfc5424DatagramsOverUdp()
        {
            using (var receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                int port = ((IPEndPoint)receiver.Client.LocalEndPoint).Port;
                var responder = new SyslogResponder(true, "127.0.0.1", port, TransportType.Udp, Facility.Local0, Severity.Info, new NullLogger());

                bool written = responder.WriteLogs(new List<SyslogMessage>
                {
                    new SyslogMessage("First entry", "Audit"),
                    new SyslogMessage(Severity.Error, "Second entry é", "Alert")
                }).Result;

                Assert.IsTrue(written);
                string first = Receive(receiver);
                string second = Receive(receiver);

                StringAssert.IsMatch(@"^<134>1 \d{4}-\d\d-\d\dT\d\d:\d\d:\d\d\.\d{6}[+-]\d\d:\d\d \S+ \S+ \d+ Audit - \uFEFFFirst entry$", first);
                StringAssert.IsMatch(@"^<131>1 \S+ \S+ \S+ \d+ Alert - \uFEFFSecond entry é$", second);
            }
        }

        [Test]
        public void WriteLogsSendsLineFramedMessagesOverTcp()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                Task<TcpClient> accepted = listener.AcceptTcpClientAsync();
                var responder = new SyslogResponder(true, "127.0.0.1", port, TransportType.Tcp, Facility.User, Severity.Warning, new NullLogger());

                Assert.IsTrue(responder.WriteLogs(new List<SyslogMessage> { new SyslogMessage("One", "A"), new SyslogMessage("Two", "B") }).Result);
                Assert.IsTrue(accepted.Wait(Wait));

                using (TcpClient client = accepted.Result)
                using (var reader = new StreamReader(client.GetStream(), new UTF8Encoding(false)))
                {
                    client.ReceiveTimeout = (int)Wait.TotalMilliseconds;
                    StringAssert.IsMatch(@"^<12>1 \S+ \S+ \S+ \d+ A - \uFEFFOne$", reader.ReadLine());
                    StringAssert.IsMatch(@"^<12>1 \S+ \S+ \S+ \d+ B - \uFEFFTwo$", reader.ReadLine());
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        private static string Receive(UdpClient receiver)
        {
            Task<UdpReceiveResult> receive = receiver.ReceiveAsync();
            Assert.IsTrue(receive.Wait(Wait), "no datagram arrived");
            return Encoding.UTF8.GetString(receive.Result.Buffer);
        }
    }
}
