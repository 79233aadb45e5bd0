using System;
using System.Security.Cryptography;
using NUnit.Framework;

namespace CalmeMex.Crypto.Tests
{
    public class AesHelperTests
    {
        private static readonly byte[] Salt = RandomHelper.CreateAndFillByteArray(16);

        [Test]
        public void PasswordEncryptedTextDecryptsWithThePasswordAndNotWithAnother()
        {
            string encrypted = AesHelper.EncryptToBase64("my bank password", "pass phrase", Salt);

            Assert.AreEqual("my bank password", AesHelper.Decrypt(encrypted, "pass phrase", Salt));
            Assert.That(() => AesHelper.Decrypt(encrypted, "other phrase", Salt),
                Throws.InstanceOf<CryptographicException>().Or.Not.EqualTo("my bank password"));
        }

        [Test]
        public void KeyEncryptedTextDecryptsWithTheKeyAndAShortKeyIsRefused()
        {
            string key = AesHelper.GenerateRandomAes256KeyAndIvBase64();

            string encrypted = AesHelper.EncryptToBase64("secure note", key);

            Assert.AreEqual("secure note", AesHelper.DecryptFromBase64(encrypted, key));
            Assert.Throws<ArgumentException>(() => AesHelper.Encrypt("secure note", new byte[32]));
        }

#pragma warning disable CS0618 // the MD5 methods still open data written before PBKDF2
        [Test]
        public void Md5KeyAndIvAreOpenSslsBytesToKey()
        {
            byte[] salt = { 1, 2, 3, 4, 5, 6, 7, 8 };

            byte[] keyAndIv = KeyDerivation.DeriveMd5KeyAndIV("secret", salt);

            // openssl enc -aes-256-cbc -md md5 -S 0102030405060708 -pass pass:secret -P
            Assert.AreEqual("C9E5A1BD216DBE1317E230CEF48F38EE7F0E17AD64022144BCCEC4A1AA2879AB" + "E24B32BBBC4EF02ECBCB6576523AD893",
                CryptoUtils.ByteArrayToHexString(keyAndIv));
            Assert.AreEqual("old note", AesHelper.DecryptMd5(AesHelper.EncryptToBase64Md5("old note", "secret", salt), "secret", salt));
        }
#pragma warning restore CS0618
    }
}
