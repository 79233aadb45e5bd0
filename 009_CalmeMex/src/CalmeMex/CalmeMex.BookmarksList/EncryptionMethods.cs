/*
 * Implements IEncryptionMethods by forwarding random-byte, symmetric and key-derivation calls to
 * RandomHelper, AesHelper and KeyDerivation, and by doing RSA work itself with
 * RSACryptoServiceProvider. Each RSA call builds a fresh provider, loads one PEM key into it and
 * disposes it, so no key state is kept between calls.
 */
using System.Security.Cryptography;
using CalmeMex.Crypto;

namespace CalmeMex.BookmarksList
{
    public sealed class EncryptionMethods : IEncryptionMethods
    {
        public byte[] CreateAndFillByteArray(int byteCount)
        {
            return RandomHelper.CreateAndFillByteArray(byteCount);
        }

        public string Decrypt(byte[] encryptedText, byte[] aesKey)
        {
            return AesHelper.Decrypt(encryptedText, aesKey);
        }

        public string Decrypt(byte[] encryptedText, string password, byte[] salt)
        {
            return AesHelper.Decrypt(encryptedText, password, salt);
        }

        public byte[] Decrypt(byte[] encryptedText, string privateKeyPem)
        {
            // PersistKeyInCsp = false keeps the loaded private key out of the key container once
            // the provider is disposed; passing false to Decrypt selects PKCS#1 v1.5 padding,
            // which must match the RSA Encrypt overload below.
            using (var rsaCryptoProvider = new RSACryptoServiceProvider { PersistKeyInCsp = false })
            {
                rsaCryptoProvider.LoadPrivateKeyPEM(privateKeyPem);

                return rsaCryptoProvider.Decrypt(encryptedText, false);
            }
        }

        public byte[] Encrypt(string plainText, byte[] aesKey)
        {
            return AesHelper.Encrypt(plainText, aesKey);
        }

        public byte[] Encrypt(byte[] plainText, string publicKeyPem)
        {
            // Same padding choice as the RSA Decrypt overload, so data encrypted here can be
            // decrypted there with the matching private key.
            using (var rsaCryptoProvider = new RSACryptoServiceProvider { PersistKeyInCsp = false })
            {
                rsaCryptoProvider.LoadPublicKeyPEM(publicKeyPem);

                return rsaCryptoProvider.Encrypt(plainText, false);
            }
        }

        public byte[] Encrypt(string plainText, string password, byte[] salt)
        {
            return AesHelper.Encrypt(plainText, password, salt);
        }

        public byte[] GenerateKey(string password, byte[] salt)
        {
            return KeyDerivation.GenerateKey(password, salt, 32 + 16, 300);
        }

        public RsaKeyPair GenerateRsaKeyPair(int keySize)
        {
            var rsaPemProvider = new RsaPemProvider();
            rsaPemProvider.GenerateNewKeys(keySize);

            return new RsaKeyPair() { PrivateKeyPem = rsaPemProvider.PrivateKeyPEM, PublicKeyPem = rsaPemProvider.PublicKeyPEM};
        }
    }
}
