using System;
using System.Diagnostics;
using System.Threading;
using CalmeMex.Desktop.Service.NamedPipes;
using CalmeMex.Desktop.Service.NamedPipes.Payloads;
using NUnit.Framework;

namespace CalmeMex.Desktop.Service.Tests
{
    public class PipeServerTests
    {
        private const int Timeout = 10000;

        private MIMEVELPipeServer _server;
        private string _pipeName;

        [SetUp]
        public void StartServer()
        {
            _pipeName = "cmx-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            _server = new MIMEVELPipeServer(_pipeName);
            _server.StartServer();
        }

        [TearDown]
        public void StopServer()
        {
            _server.Dispose();
        }

        [Test]
        public void ClientAnswersThePing()
        {
            using (var client = ConnectClient())
            {
                client.Responder = AnswerPings;

                Assert.IsTrue(_server.CanPingClients());
            }
        }

        [Test]
        public void PingWithoutClientFailsWithinItsTimeout()
        {
            var stopwatch = Stopwatch.StartNew();

            Assert.IsFalse(_server.CanPingClients());
            Assert.Less(stopwatch.ElapsedMilliseconds, 5000);
        }

        [Test]
        public void ServerGetsTheClientsAnswerToItsRequest()
        {
            using (var client = ConnectClient())
            {
                client.Responder = envelope =>
                {
                    var credentials = envelope as MessageEnvelope<GetAppCredentialsBody>;
                    if (credentials != null)
                    {
                        credentials.Body.Username = "typed user";
                        credentials.Body.Password = "typed password";
                        return credentials;
                    }
                    return AnswerPings(envelope);
                };

                var request = new MessageEnvelope<GetAppCredentialsBody> { Body = new GetAppCredentialsBody { AppTitle = "Demo App" } };
                var reply = _server.SendToClientsWithResponse(request, Timeout) as MessageEnvelope<GetAppCredentialsBody>;

                Assert.IsNotNull(reply);
                Assert.AreEqual(request.MessageId, reply.MessageId);
                Assert.AreEqual("Demo App", reply.Body.AppTitle);
                Assert.AreEqual("typed user", reply.Body.Username);
                Assert.AreEqual("typed password", reply.Body.Password);
            }
        }

        [Test]
        public void ClientGetsTheServersReplyToItsMessage()
        {
            // As 019's ServerMessenger does for a ServiceStatusBody: fill in the body and send the envelope back
            _server.ClientMessageReceived += (sender, envelope) =>
            {
                var status = envelope as MessageEnvelope<ServiceStatusBody>;
                if (status == null)
                    return;
                status.Body.UserLoggedIn = true;
                status.Body.LoggedInUsername = "alice";
                status.Body.NumberOfBookmarks = 3;
                _server.SendToClients(status);
            };

            using (var client = ConnectClient())
            {
                var request = new MessageEnvelope<ServiceStatusBody> { Body = new ServiceStatusBody() };
                client.Send(request);

                var reply = client.Receive(Timeout) as MessageEnvelope<ServiceStatusBody>;
                Assert.IsNotNull(reply);
                Assert.AreEqual(request.MessageId, reply.MessageId);
                Assert.AreEqual("ServiceStatusBody", reply.MsgType);
                Assert.IsTrue(reply.Body.UserLoggedIn);
                Assert.AreEqual("alice", reply.Body.LoggedInUsername);
                Assert.AreEqual(3, reply.Body.NumberOfBookmarks);
            }
        }

        [Test]
        public void PushReachesEveryClient()
        {
            using (var first = ConnectClient())
            using (var second = ConnectClient())
            {
                WaitFor(() => _server.Clients.Count == 2);

                _server.SendToClients(new MessageEnvelope<UserNotificationBody>
                {
                    Body = new UserNotificationBody { Caption = "Note", Message = "Bookmarks updated", Type = NotificationType.Error }
                });

                foreach (var client in new[] { first, second })
                {
                    var pushed = client.Receive(Timeout) as MessageEnvelope<UserNotificationBody>;
                    Assert.IsNotNull(pushed);
                    Assert.AreEqual("Note", pushed.Body.Caption);
                    Assert.AreEqual("Bookmarks updated", pushed.Body.Message);
                    Assert.AreEqual(NotificationType.Error, pushed.Body.Type);
                }
            }
        }

        [Test]
        public void ServerKeepsCountOfItsClients()
        {
            var client = ConnectClient();
            Assert.IsTrue(_server.AnyClientConnected);

            client.Dispose();

            WaitFor(() => _server.Clients.Count == 0);
            Assert.IsFalse(_server.AnyClientConnected);
        }

        private PipeTestClient ConnectClient()
        {
            var before = _server.Clients.Count;
            var client = PipeTestClient.Connect(_pipeName, Timeout);
            WaitFor(() => _server.Clients.Count > before);
            return client;
        }

        private static MessageEnvelope AnswerPings(MessageEnvelope envelope)
        {
            var ping = envelope as MessageEnvelope<PingBody>;
            if (ping == null || !ping.Body.IsRequest)
                return null;
            ping.Body.IsRequest = false;
            return ping;
        }

        private static void WaitFor(Func<bool> condition)
        {
            var stopwatch = Stopwatch.StartNew();
            while (!condition())
            {
                if (stopwatch.ElapsedMilliseconds > Timeout)
                    Assert.Fail("Timed out");
                Thread.Sleep(20);
            }
        }
    }
}
