using System;
using System.IO;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;

namespace CalmeMex.Crypto
{
    /// <summary>
    /// Moves RSA keys between RSACryptoServiceProvider and PEM text (PKCS#1 private keys, SubjectPublicKeyInfo public keys)
    /// </summary>
    public static class RsaPemExtensions
    {
        public static string ExportPrivateKeyToPEM(this RSACryptoServiceProvider rsa)
        {
            return WritePem(DotNetUtilities.GetRsaKeyPair(rsa).Private);
        }

        public static string ExportPublicKeyToPEM(this RSACryptoServiceProvider rsa)
        {
            return WritePem(DotNetUtilities.GetRsaPublicKey(rsa));
        }

        public static void LoadPrivateKeyPEM(this RSACryptoServiceProvider rsa, string privateKeyPem)
        {
            LoadPrivateKeyPEM(rsa, privateKeyPem, null);
        }

        internal static void LoadPrivateKeyPEM(RSACryptoServiceProvider rsa, string privateKeyPem, string password)
        {
            object pem = ReadPem(privateKeyPem, password);
            var privateKey = (pem as AsymmetricCipherKeyPair)?.Private ?? pem as AsymmetricKeyParameter;
            if (!(privateKey is RsaPrivateCrtKeyParameters rsaPrivateKey))
                throw new ArgumentException("PEM does not hold an RSA private key");
            rsa.ImportParameters(DotNetUtilities.ToRSAParameters(rsaPrivateKey));
        }

        public static void LoadPublicKeyPEM(this RSACryptoServiceProvider rsa, string publicKeyPem)
        {
            object pem = ReadPem(publicKeyPem, null);
            var publicKey = (pem as AsymmetricCipherKeyPair)?.Public ?? pem as AsymmetricKeyParameter;
            if (!(publicKey is RsaKeyParameters rsaPublicKey) || rsaPublicKey.IsPrivate)
                throw new ArgumentException("PEM does not hold an RSA public key");
            rsa.ImportParameters(DotNetUtilities.ToRSAParameters(rsaPublicKey));
        }

        private static object ReadPem(string pem, string password)
        {
            if (string.IsNullOrWhiteSpace(pem)) throw new ArgumentException("PEM is empty");
            using (var reader = new StringReader(pem))
            {
                return new PemReader(reader, password == null ? null : new PemPassword(password)).ReadObject();
            }
        }

        private static string WritePem(object key)
        {
            using (var writer = new StringWriter())
            {
                var pemWriter = new PemWriter(writer);
                pemWriter.WriteObject(key);
                pemWriter.Writer.Flush();
                return writer.ToString();
            }
        }

        private class PemPassword : IPasswordFinder
        {
            private readonly string _password;

            public PemPassword(string password)
            {
                _password = password;
            }

            public char[] GetPassword()
            {
                return _password.ToCharArray();
            }
        }
    }
}
