using System;
using System.Threading.Tasks;
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.Logging;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CalmeMex.ActiveDirectory.Comet.AgentEnd.Tests
{
    public class AgentFaceplateTests
    {
        private sealed class ActiveDirectoryDouble : IActiveDirectoryEndpoint
        {
            public Task<LoginResult> LoginUser(string username, string password) =>
                Task.FromResult(username == "alice" && password == "secret" ? LoginResult.NewPasswordNeeded : LoginResult.Denied);
            public Task<ChangePasswordResult> ChangePassword(string username, string currentPassword, string newPassword) => throw new NotSupportedException();
            public Task<ChangePasswordResult> SetPassword(string username, string newPassword) => throw new NotSupportedException();
            public Task<LoginResult> LoginUserEncrypted(string username, string encryptedPassword) => throw new NotSupportedException();
            public Task<ChangePasswordResult> ChangePasswordEncrypted(string username, string encryptedCurrentPassword, string encryptedNewPassword) => throw new NotSupportedException();
            public Task<ChangePasswordResult> SetPasswordEncrypted(string username, string encryptedNewPassword) => throw new NotSupportedException();
            public Task<ChangePasswordResult> Unlock(string username) => throw new NotSupportedException();
        }

        [Test]
        public void ActualLoginUserIsAnsweredWithRespondLoginUserCarryingTheResponderResult()
        {
            var adcIdentifier = Guid.NewGuid();
            using (var hub = new SignalR2HubDouble())
            using (var faceplate = new AgentFaceplate("account-1", "key-1", adcIdentifier, "9.9.9", hub.Url,
                new ActiveDirectoryDouble(), null, null, null, new NullLogger()))
            {
                bool raised = false;
                faceplate.PropertyChanged += (s, e) => raised |= faceplate.Connected;

                Assert.That(faceplate.StartListening().Wait(TimeSpan.FromSeconds(10)), "the faceplate did not connect");
                Assert.That(raised && faceplate.Connected);
                Assert.That(hub.NegotiateHeaders["AdcIdentifier"], Is.EqualTo(adcIdentifier.ToString()));
                Assert.That(hub.NegotiateHeaders["AdcVersion"], Is.EqualTo("9.9.9"));

                hub.Push("actualLoginUser", "request-1", "alice", "secret");

                Assert.That(hub.Invocations.TryTake(out JObject invocation, TimeSpan.FromSeconds(5)), "no hub invocation came back");
                Assert.That((string)invocation["H"], Is.EqualTo("WebAppHub"));
                Assert.That((string)invocation["M"], Is.EqualTo("respondLoginUser"));
                Assert.That(invocation["A"].ToObject<object[]>(), Is.EqualTo(new object[] { "request-1", (long)LoginResult.NewPasswordNeeded }));

                faceplate.StopListening();
            }
        }
    }
}
