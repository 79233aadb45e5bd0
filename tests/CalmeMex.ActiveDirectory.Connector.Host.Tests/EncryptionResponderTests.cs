using System;
using System.Text;
using CalmeMex.Crypto;
using CalmeMex.Logging;
using NUnit.Framework;

namespace CalmeMex.ActiveDirectory.Connector.Host.Tests
{
    /// <summary>
    /// The ADC re-wraps a data set instance key for a user: from the organisation's AES share (103) or RSA share (102) to the user's RSA public key
    /// </summary>
    public class EncryptionResponderTests
    {
        private const string Key = "data-set-instance-key-0123456789";
        private byte[] _securityToken;
        private RsaPemProvider _organisation;
        private RsaPemProvider _user;
        private EncryptionResponder _responder;

        [OneTimeSetUp]
        public void CreateKeys()
        {
            _securityToken = AesHelper.GenerateRandomAes256KeyAndIV();
            _organisation = new RsaPemProvider();
            _organisation.GenerateNewKeys();
            _user = new RsaPemProvider();
            _user.GenerateNewKeys();

            // The organisation's private key as the ADC settings hold it: its PEM, base64, AES-encrypted with the security token
            string encryptedOrganisationPrivateKey = Convert.ToBase64String(
                AesHelper.Encrypt(Convert.ToBase64String(Encoding.UTF8.GetBytes(_organisation.PrivateKeyPEM)), _securityToken));
            _responder = new EncryptionResponder(Convert.ToBase64String(_securityToken), encryptedOrganisationPrivateKey,
                "account-identifier", "api-key-value", new Uri("http://127.0.0.1:9/"), new NullLogger());
        }

        [Test]
        public void CollectedKeyIsRewrappedForTheUser()
        {
            string collected = AesHelper.EncryptToBase64(Key, _securityToken);

            string forUser = _responder.GetPersonKeyKey(_user.PublicKeyPEM, collected, null, 103).Result;

            Assert.AreEqual(Key, _user.DecryptFromBase64ToString(forUser));
        }

        [Test]
        public void RsaAwaitingKeyIsRewrappedForTheUser()
        {
            string awaiting = new RsaPemProvider(_organisation.PublicKeyPEM).EncryptToBase64(Key);

            string forUser = _responder.GetPersonKeyKey(_user.PublicKeyPEM, awaiting, null, 102).Result;

            Assert.AreEqual(Key, _user.DecryptFromBase64ToString(forUser));
        }

        [Test]
        public void FinalisedAdminShareIsTheKeyUnderTheSecurityToken()
        {
            string awaiting = new RsaPemProvider(_organisation.PublicKeyPEM).EncryptToBase64(Key);

            string finalised = _responder.FinaliseAdminShare(awaiting).Result;

            Assert.AreEqual(Key, AesHelper.Decrypt(Convert.FromBase64String(finalised), _securityToken));
        }

        [Test]
        public void UnsupportedKeyStatusGivesNoKey()
        {
            Assert.AreEqual(string.Empty, _responder.GetPersonKeyKey(_user.PublicKeyPEM, "irrelevant", null, 201).Result);
        }
    }
}
