using System;
using System.Security.Cryptography;
using System.Text;
using NUnit.Framework;

namespace CalmeMex.Crypto.Tests
{
    public class RsaPemProviderTests
    {
        [Test]
        public void TextEncryptedWithThePublicPemOpensWithThePrivatePem()
        {
            var keys = new RsaPemProvider();
            keys.GenerateNewKeys(1024);
            string publicPem = Encoding.UTF8.GetString(Convert.FromBase64String(keys.PublicKeyPemBase64));

            string encrypted = new RsaPemProvider(publicPem, null).EncryptToBase64("bookmark key");

            Assert.AreEqual("bookmark key", new RsaPemProvider { PrivateKeyPEM = keys.PrivateKeyPEM }.DecryptFromBase64ToString(encrypted));
            Assert.Throws<CryptographicException>(() => new RsaPemProvider(publicPem).DecryptFromBase64(encrypted));
        }

        [Test]
        public void PemKeysLoadIntoTheFrameworksRsa()
        {
            var keys = new RsaPemProvider();
            keys.GenerateNewKeys(1024);

            using (var encrypter = new RSACryptoServiceProvider { PersistKeyInCsp = false })
            using (var decrypter = new RSACryptoServiceProvider { PersistKeyInCsp = false })
            {
                encrypter.LoadPublicKeyPEM(keys.PublicKeyPEM);
                decrypter.LoadPrivateKeyPEM(keys.PrivateKeyPEM);

                byte[] encrypted = encrypter.Encrypt(new byte[] { 1, 2, 3 }, false);
                Assert.AreEqual(new byte[] { 1, 2, 3 }, decrypter.Decrypt(encrypted, false));
                Assert.AreEqual(keys.PublicKeyPEM, decrypter.ExportPublicKeyToPEM());
            }
        }

        [Test]
        public void TextThatIsNoPemIsRefused()
        {
            Assert.Throws<ArgumentException>(() => new RsaPemProvider("not a key", null));
            Assert.Throws<ArgumentException>(() => new RSACryptoServiceProvider().LoadPrivateKeyPEM(new RsaPemProvider().PublicKeyPEM));
        }
    }
}
