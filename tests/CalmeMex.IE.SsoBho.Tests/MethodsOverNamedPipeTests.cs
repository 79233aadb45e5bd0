using System;
using System.Threading;
using CalmeMex.MethodsOverNamedPipe;
using NUnit.Framework;

namespace CalmeMex.IE.SsoBho.Tests
{
    /// <summary>The pipe both ends use, on a pipe name of each test's own</summary>
    [TestFixture]
    public class MethodsOverNamedPipeTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        private static string UniquePipeName() => "CalmeMexTests_" + Guid.NewGuid().ToString("N").Substring(0, 12);

        [Test]
        public void AClientInvokesTheServersMethodsAndGetsItsNotices()
        {
            var pipeName = UniquePipeName();
            using (var server = new PipeServer(pipeName))
            {
                server.Register<string, string>("Echo", text => "echo " + text);
                server.Register<object, bool>("Fail", o => throw new InvalidOperationException("failed"));
                server.Start();

                var client = new ClientSide(pipeName, 1000);
                try
                {
                    Assert.That(client.WaitUntilReady(Wait), Is.True);
                    Assert.That(client.Invoke<string, string>("Echo", "hello").Wait(Wait), Is.True);
                    Assert.That(client.Invoke<string, string>("Echo", "hello").Result, Is.EqualTo("echo hello"));

                    var failed = Assert.Throws<AggregateException>(() => client.Invoke<object, bool>("Fail", null).Wait(Wait));
                    Assert.That(failed.InnerException, Is.InstanceOf<InvalidOperationException>());
                    var unknown = Assert.Throws<AggregateException>(() => client.Invoke<object, bool>("NoSuchMethod", null).Wait(Wait));
                    Assert.That(unknown.InnerException, Is.InstanceOf<MissingMethodException>());

                    string notice = null;
                    var noticed = new ManualResetEventSlim();
                    client.RegisterNotice<string>("Hello", text => { notice = text; noticed.Set(); });
                    server.Notify("Hello", "world");
                    Assert.That(noticed.Wait(Wait), Is.True);
                    Assert.That(notice, Is.EqualTo("world"));
                }
                finally
                {
                    client.Stop();
                }
            }
        }

        private class UnserializableException : Exception
        {
        }

        [Test]
        public void AClientIsToldWhenAMethodThrowsAnExceptionThatCannotCrossThePipe()
        {
            var pipeName = UniquePipeName();
            using (var server = new PipeServer(pipeName))
            {
                server.Register<object, bool>("Fail", o => throw new UnserializableException());
                server.Start();

                var client = new ClientSide(pipeName, 1000);
                try
                {
                    Assert.That(client.WaitUntilReady(Wait), Is.True);
                    var failed = Assert.Throws<AggregateException>(() => client.Invoke<object, bool>("Fail", null).Wait(Wait));
                    Assert.That(failed.InnerException, Is.InstanceOf<System.Runtime.Serialization.SerializationException>());
                }
                finally
                {
                    client.Stop();
                }
            }
        }

        [Test]
        public void AClientIsToldWhenTheServerGoes()
        {
            var pipeName = UniquePipeName();
            var server = new PipeServer(pipeName);
            server.Start();
            var client = new ClientSide(pipeName, 1000);
            try
            {
                Assert.That(client.WaitUntilReady(Wait), Is.True);
                var disconnected = new ManualResetEventSlim();
                client.ServerDisconnected += (s, e) => disconnected.Set();

                server.Stop();

                Assert.That(disconnected.Wait(Wait), Is.True);
                Assert.That(client.Ready, Is.False);
                Assert.That(client.WaitUntilReady(TimeSpan.FromMilliseconds(100)), Is.False);
            }
            finally
            {
                client.Stop();
                server.Stop();
            }
        }

        [Test]
        public void TheServerBuildsNoTypeThatTheCallsDoNotCarry()
        {
            var pipeName = UniquePipeName();
            using (var server = new PipeServer(pipeName))
            {
                server.Register<object, string>("Describe", o => o.ToString());
                server.Start();

                var client = new ClientSide(pipeName, 1000);
                try
                {
                    Assert.That(client.WaitUntilReady(Wait), Is.True);
                    var refused = Assert.Throws<AggregateException>(() => client.Invoke<object, string>("Describe", new Version(1, 2)).Wait(Wait));
                    Assert.That(refused.InnerException, Is.InstanceOf<System.IO.IOException>());
                }
                finally
                {
                    client.Stop();
                }
            }
        }

        [Test]
        public void AClientWithoutServerIsNotReady()
        {
            var client = new ClientSide(UniquePipeName(), 200);
            try
            {
                Assert.That(client.WaitUntilReady(TimeSpan.FromMilliseconds(500)), Is.False);
                Assert.That(client.Invoke<object, object>("Anything", null).IsFaulted, Is.True);
            }
            finally
            {
                client.Stop();
            }
        }
    }
}
