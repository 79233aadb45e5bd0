using System;
using System.Text;
using System.Threading.Tasks;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CalmeMex.BookmarksList.Tests
{
    [TestFixture]
    public class PartyIdentityTests
    {
        [Test]
        public async Task APartyKeyPairIsCreatedEncryptedWithThePersonKeyAndDecryptedAgain()
        {
            using (var vault = new TestVault())
            {
                var identity = vault.Identity();
                identity.PublicRsaKey = null;
                identity.PrivateRsaKey = null;
                vault.Server.On("api/v3/SystemUser/GetLoggedInSystemUserIdentity", body => new { Successful = true, Payload = identity });
                JObject updated = null;
                vault.Server.On("api/v3/Party/UpdatePersonPartyRsa", body =>
                {
                    updated = (JObject)JObject.Parse(body)["Payload"];
                    return new { Successful = true };
                });

                var partyIdentity = new PartyIdentity(new ApiClient2(vault.Server.Uri, false), new NullLogger(), vault.Bundle());
                Assert.That(await partyIdentity.Initialise(), Is.True);
                Assert.That(await partyIdentity.CreatePartyRsaKeypair(vault.PersonKey, vault.Encryption), Is.True);

                Assert.That(partyIdentity.PartyRsaDecrypted, Is.True);
                string privateKeyPem = partyIdentity.SystemUserIdentity.PrivateRsaKey;
                StringAssert.StartsWith("-----BEGIN", privateKeyPem);
                // What the server was sent: the private key encrypted with the person key, the public key in the clear
                Assert.That(Encoding.UTF8.GetString(Convert.FromBase64String(vault.Encryption.Decrypt(Convert.FromBase64String((string)updated["PrivateRsaKey"]), vault.PersonKey))), Is.EqualTo(privateKeyPem));
                string publicKeyPem = Encoding.UTF8.GetString(Convert.FromBase64String((string)updated["PublicRsaKey"]));
                Assert.That(publicKeyPem, Is.EqualTo(partyIdentity.SystemUserIdentity.PublicRsaKey));
                byte[] encrypted = vault.Encryption.Encrypt(Encoding.UTF8.GetBytes("shared key"), publicKeyPem);
                Assert.That(Encoding.UTF8.GetString(vault.Encryption.Decrypt(encrypted, privateKeyPem)), Is.EqualTo("shared key"));

                // At the next login the server hands out what it was sent
                identity.PrivateRsaKey = (string)updated["PrivateRsaKey"];
                identity.PublicRsaKey = (string)updated["PublicRsaKey"];
                var nextLogin = new PartyIdentity(new ApiClient2(vault.Server.Uri, false), new NullLogger(), vault.Bundle());
                Assert.That(await nextLogin.Initialise(), Is.True);
                Assert.That(nextLogin.AttemptDecryptPartyRsa(vault.Encryption.CreateAndFillByteArray(48), vault.Encryption), Is.False);
                Assert.That(nextLogin.AttemptDecryptPartyRsa(vault.PersonKey, vault.Encryption), Is.True);
                Assert.That(nextLogin.SystemUserIdentity.PrivateRsaKey, Is.EqualTo(privateKeyPem));
            }
        }

        [Test]
        public async Task AUserSecureAuthenticationKeyPairIsCreatedEncryptedWithThePassphraseAndDecryptedAgain()
        {
            using (var vault = new TestVault())
            {
                var userSecureAuthentication = vault.UserSecureAuthentication();
                vault.Server.On("api/v2/UserSecureAuthenticationV2/GetFromSystemUserId", body => new { Successful = true, Payload = userSecureAuthentication });
                vault.Server.On("api/v2/UserSecureAuthenticationV2/UpdateRsa", body =>
                {
                    JToken payload = JObject.Parse(body)["Payload"];
                    userSecureAuthentication.PrivateRsaKey = (string)payload["PrivateRsaKey"];
                    userSecureAuthentication.PublicRsaKey = (string)payload["PublicRsaKey"];
                    return new { Successful = true, Payload = payload };
                });

                var partyIdentity = new PartyIdentity(new ApiClient2(vault.Server.Uri, false), new NullLogger(), vault.Bundle());
                Assert.That(await partyIdentity.Initialise(), Is.True);
                Assert.That(await partyIdentity.CreateUserSecureAuthenticationRsaKeypair(TestVault.Passphrase, vault.Encryption), Is.True);
                string privateKeyPem = partyIdentity.MainUserSecureAuthentication.PrivateRsaKey;
                StringAssert.StartsWith("-----BEGIN", privateKeyPem);

                var nextLogin = new PartyIdentity(new ApiClient2(vault.Server.Uri, false), new NullLogger(), vault.Bundle());
                Assert.That(await nextLogin.Initialise(), Is.True);
                Assert.That(nextLogin.AttemptDecryptUserSecureAuthenticationRsaPrivate("not the passphrase", vault.Encryption), Is.False);
                Assert.That(nextLogin.AttemptDecryptUserSecureAuthenticationRsaPrivate(TestVault.Passphrase, vault.Encryption), Is.True);
                Assert.That(nextLogin.MainUserSecureAuthentication.PrivateRsaKey, Is.EqualTo(privateKeyPem));
            }
        }
    }
}
