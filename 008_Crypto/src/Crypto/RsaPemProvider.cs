using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;

namespace CalmeMex.Crypto
{
    /// <summary>
    /// RSA encryption with keys held as PEM text: a new key pair, or one loaded from a private key, public key or certificate PEM
    /// </summary>
    public class RsaPemProvider
    {
        private static readonly Regex PemBlock = new Regex(@"-----BEGIN ([A-Z0-9 ]+)-----(.*?)-----END \1-----", RegexOptions.Singleline);

        private readonly RSACryptoServiceProvider _rsa = new RSACryptoServiceProvider { PersistKeyInCsp = false };
        private readonly string _pem;
        private readonly string _password;

        public RsaPemProvider()
        {
        }

        /// <summary>
        /// Loads an RSA private key, public key or certificate PEM; the password opens an encrypted private key or a PFX held in a certificate PEM
        /// </summary>
        public RsaPemProvider(string pem, string password = null)
        {
            _pem = pem;
            _password = password;

            var match = PemBlock.Match(pem ?? string.Empty);
            string label = match.Success ? match.Groups[1].Value : string.Empty;
            if (label.EndsWith("PRIVATE KEY"))
                RsaPemExtensions.LoadPrivateKeyPEM(_rsa, pem, password);
            else if (label.EndsWith("PUBLIC KEY"))
                _rsa.LoadPublicKeyPEM(pem);
            else if (label == "CERTIFICATE")
            {
                using (var cert = Certificate)
                using (var certRsa = cert.GetRSAPublicKey())
                    _rsa.ImportParameters(certRsa.ExportParameters(false));
            }
            else
                throw new ArgumentException("PEM is not an RSA private key, public key or certificate", nameof(pem));
        }

        public string PrivateKeyPEM
        {
            get { return _rsa.ExportPrivateKeyToPEM(); }
            set { _rsa.LoadPrivateKeyPEM(value); }
        }

        public string PublicKeyPEM
        {
            get { return _rsa.ExportPublicKeyToPEM(); }
        }

        public string PublicKeyPemBase64
        {
            get { return Convert.ToBase64String(Encoding.UTF8.GetBytes(PublicKeyPEM)); }
        }

        /// <summary>
        /// The certificate of a certificate PEM, null for a key PEM
        /// </summary>
        public X509Certificate2 Certificate
        {
            get
            {
                if (PemBlock.Match(_pem ?? string.Empty).Groups[1].Value != "CERTIFICATE") return null;
                return string.IsNullOrEmpty(_password)
                    ? new X509Certificate2(GetPemRawData())
                    : new X509Certificate2(GetPemRawData(), _password, X509KeyStorageFlags.Exportable);
            }
        }

        public void GenerateNewKeys(int keySize = 2048)
        {
            using (var rsa = new RSACryptoServiceProvider(keySize) { PersistKeyInCsp = false })
            {
                _rsa.ImportParameters(rsa.ExportParameters(true));
            }
        }

        /// <summary>
        /// The bytes that the first PEM block holds, its base64 body decoded
        /// </summary>
        public byte[] GetPemRawData()
        {
            var match = PemBlock.Match(_pem ?? string.Empty);
            if (!match.Success) throw new CryptographicException("No PEM loaded");
            return Convert.FromBase64String(match.Groups[2].Value.Trim());
        }

        public string EncryptToBase64(string plainText)
        {
            return Convert.ToBase64String(_rsa.Encrypt(Encoding.UTF8.GetBytes(plainText ?? string.Empty), true));
        }

        public byte[] DecryptFromBase64(string base64EncryptedText)
        {
            return _rsa.Decrypt(Convert.FromBase64String(base64EncryptedText), true);
        }

        public string DecryptFromBase64ToString(string base64EncryptedText)
        {
            return Encoding.UTF8.GetString(DecryptFromBase64(base64EncryptedText));
        }
    }
}
