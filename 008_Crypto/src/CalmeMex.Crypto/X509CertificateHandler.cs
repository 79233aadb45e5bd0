/*
 * Wraps one X509 certificate and runs RSA operations with it: encryption, decryption, signing,
 * signature checks, and export to PEM text or a PFX file. The certificate comes from one of the
 * constructors. It can be a newly generated self-signed certificate, raw certificate bytes, PEM
 * text, or the result of a search of the CurrentUser and then LocalMachine personal stores. Every
 * operation reads the certificate through the Certificate property. That property returns a copy
 * of the cached certificate, rebuilds one from the raw bytes, or runs the store search again. The
 * password given at construction is kept as a SecureString and reused when raw bytes are loaded
 * and when CertificatePEM exports.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Prng;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Security;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;
using Org.BouncyCastle.Utilities;

namespace CalmeMex.Crypto
{
    public class X509CertificateHandler
    {



        /// <summary>
        /// Set only by the store-search constructor; while it is null, FindCertificate returns
        /// false without opening any store.
        /// </summary>
        private readonly string _searchKey;
        private readonly SecureString _password;
        /// <summary>
        /// Cached certificate; FindCertificate sets it to null before each search, so a failed
        /// search leaves no certificate.
        /// </summary>
        private X509Certificate2 _certificate;
        private readonly byte[] _rawCertificateBytes;
        /// <summary>
        /// True when the caller supplied the certificate material. The Certificate getter then
        /// rebuilds from _rawCertificateBytes instead of searching the stores.
        /// </summary>
        private readonly bool _certificatePassedIn;
        /// <summary>
        /// Default store lookup type; the search constructor overwrites it, and may switch it to
        /// distinguished-name matching for a retry.
        /// </summary>
        private X509FindType _x509FindType = X509FindType.FindBySubjectDistinguishedName;
        private bool _hasError;



        public X509Certificate2 Certificate
        {
            get
            {
                // we passed in a cert use that
                if (_certificate != null)
                {
                    // Returns a new copy each time, so a caller that changes or disposes the
                    // returned object does not affect the cached one.
                    return new X509Certificate2(_certificate);
                }
                // we passed in a cert use that
                if (_certificatePassedIn && _rawCertificateBytes != null)
                {
                    // Used by the byte-array constructor, which never sets _certificate, so every
                    // access builds a fresh certificate from the bytes. With no password,
                    // _password stays null.
                    return new X509Certificate2(_rawCertificateBytes, _password, X509KeyStorageFlags.Exportable);
                }
                // otherwise try to fetch it
                FindCertificate();
                // Unlike the branch above, this returns the cached instance itself, not a copy.
                if (_certificate != null) return _certificate;
                return null;
            }
        }

        public string PrivateKeyPEM
        {
            get
            {
                if (Certificate == null) return null;
                // The cast throws InvalidCastException for a non-RSA key. The key object is
                // disposed once its PEM text has been produced.
                using (var rsaPrivateKey = (RSACryptoServiceProvider)Certificate.PrivateKey)
                    return rsaPrivateKey.ExportPrivateKeyToPEM();

            }
        }

        public string PublicKeyPEM
        {
            get
            {
                if (Certificate == null) return null;
                // Only the public key is read here, so this works on certificates that have no
                // private key.
                using (var rsaPublicKey = (RSACryptoServiceProvider)Certificate.PublicKey.Key)
                    return rsaPublicKey.ExportPublicKeyToPEM();
            }
        }


        public string CertificatePEM
        {
            get
            {
                if (Certificate == null) return null;

                var result = new StringBuilder();

                result.AppendLine("-----BEGIN CERTIFICATE-----");
                // Base64FormattingOptions.InsertLineBreaks wraps the Base64 text at 76 characters
                // per line.
                result.AppendLine(Convert.ToBase64String(Certificate.Export(X509ContentType.Pfx, _password), Base64FormattingOptions.InsertLineBreaks));
                result.Append("-----END CERTIFICATE-----");
                return result.ToString();

            }
        }



        /// <summary>
        /// if HasError==true the logic will return false. 
        /// The LastError property will also contain the exact error.
        /// 
        /// To reset the error you can set the value of HasError=false. This will also 
        /// reset the LastError property and set the value to "".
        /// </summary>
        public bool HasError
        {
            get { return _hasError; }
            set
            {
                _hasError = value;
                if (!_hasError) LastError = "";
            }
        }
        public string LastError { get; set; }


        public X509CertificateHandler()
        {
        }
        /// <summary>
        /// Generates a new self-signed certificate, then keeps its PFX export (protected by the
        /// same password) as the raw bytes.
        /// </summary>
        public X509CertificateHandler(string subjectName, string password, int keyLength)
        {
            _certificate = CreateSelfSignedCertificate(subjectName, password, keyLength);
            _password = password.ConvertToSecureString();
            _certificatePassedIn = false;
            _rawCertificateBytes = _certificate.Export(X509ContentType.Pfx, _password);
        }
        /// <summary>
        /// Stores the bytes unparsed. Errors in the data or password only appear on the first
        /// access to Certificate.
        /// </summary>
        public X509CertificateHandler(byte[] certificateRawData, string password = null)
        {
            if (!string.IsNullOrEmpty(password))
                _password = password.ConvertToSecureString();
            _certificatePassedIn = true;
            _rawCertificateBytes = certificateRawData;
        }
        /// <summary>
        /// Loads PEM text through RsaPemProvider. MachineKeySet and Exportable are requested only
        /// when a password is supplied.
        /// </summary>
        public X509CertificateHandler(string pemString, string password)
        {
            var pemLoader = new RsaPemProvider(pemString, password);
            if (string.IsNullOrEmpty(password))
            {
                _certificate = new X509Certificate2(pemLoader.GetPemRawData());
            }
            else
            {
                _password = password.ConvertToSecureString();
                _certificate = new X509Certificate2(pemLoader.GetPemRawData(),
                    _password,
                    X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable);
            }

            _certificatePassedIn = true;
            // Goes through the Certificate property, so the PFX bytes are exported from a copy of
            // the certificate just loaded.
            _rawCertificateBytes = Certificate.Export(X509ContentType.Pfx, _password);
        }
        public X509CertificateHandler(string pemString)
        {
            RsaPemProvider pemLoader;
            try
            {
                pemLoader = new RsaPemProvider(pemString, (string)null);
            }
            catch (ArgumentException)
            {
                // Converts the provider's ArgumentException into a CryptographicException, so
                // callers handle a single exception type for bad PEM input.
                throw new CryptographicException("Supplied PEM is not a private or public key");
            }
            _certificate = pemLoader.Certificate;
        }
        /// <summary>
        /// Searches the stores at construction and throws if no match is found, so a handler built
        /// this way always starts with a certificate.
        /// </summary>
        public X509CertificateHandler(FindX509CertificateBy findBy,
            string searchKey) : this()
        {
            _searchKey = searchKey;

            switch (findBy)
            {
                case FindX509CertificateBy.SubjectDistinguishedName:
                    _x509FindType = X509FindType.FindBySubjectDistinguishedName;
                    break;
                case FindX509CertificateBy.Thumbprint:
                    _x509FindType = X509FindType.FindByThumbprint;
                    break;
                case FindX509CertificateBy.SubjectName:
                    _x509FindType = X509FindType.FindBySubjectName;
                    break;
                default:
                    throw new ArgumentException("findBy option not supported");
            }

            var result = FindCertificate();

            // A SubjectName search that finds nothing is retried as a distinguished-name search.
            // For example, key "MyCert" is first matched against subject names and then against
            // distinguished names.
            if (!result && _x509FindType == X509FindType.FindBySubjectName)
            {
                _x509FindType = X509FindType.FindBySubjectDistinguishedName;
                result = FindCertificate();
            }

            if (!result) throw new CryptographicException($"Could not find certificate by {findBy} for value '{_searchKey}'");
        }

        /// <summary>
        /// Returns true and caches the first match. It searches CurrentUser\My first and falls back
        /// to LocalMachine\My.
        /// </summary>
        private bool FindCertificate()
        {
            _certificate = null;
            if (_searchKey == null) return false;

            // Check in personal first, might have permissions issues on LocalMachine
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            // OpenExistingOnly throws instead of creating the store when it does not exist.
            store.Open(OpenFlags.OpenExistingOnly);
            try
            {
                // Passing false for validOnly means expired or untrusted certificates also match.
                var certCollection = store.Certificates.Find(_x509FindType, _searchKey, false);
                // If we did not find it, try in local machine
                if (certCollection.Count == 0)
                {
                    store.Close();
                    // This X509Store constructor overload opens the default personal (My) store of
                    // the machine.
                    store = new X509Store(StoreLocation.LocalMachine);
                    store.Open(OpenFlags.OpenExistingOnly);

                    certCollection = store.Certificates.Find(_x509FindType, _searchKey, false);

                    if (certCollection.Count == 0) return false;
                }

                // When several certificates match, the first one in the collection is used.
                _certificate = certCollection[0];
                return true;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Closes whichever store is current: the CurrentUser store, or the LocalMachine
                // store that replaced it.
                store.Close();
            }
        }

        public string DecryptFromBase64(string base64EncryptedText)
        {
            // Null or empty input is returned unchanged, without any certificate lookup.
            if (string.IsNullOrEmpty(base64EncryptedText)) return base64EncryptedText;
            if (Certificate == null)
                FindCertificate();
            if (Certificate == null)
                throw new CryptographicException("No certificate loaded");

            if (!Certificate.HasPrivateKey)
                throw new CryptographicException("Certificate does not hava a private key");



            using (var rsaPrivateKey = (RSACryptoServiceProvider)Certificate.PrivateKey)
            {
                // now decrypt
                var decryptedData = rsaPrivateKey.Decrypt(Convert.FromBase64String(base64EncryptedText), true);
                // Decryption uses OAEP padding, matching EncryptToBase64, and the plaintext bytes
                // are decoded as UTF-8.
                return Encoding.UTF8.GetString(decryptedData);
            }
        }
        public string EncryptToBase64(string plainText)
        {
            if (Certificate == null)
                FindCertificate();
            if (Certificate == null)
                throw new CryptographicException("No certificate loaded");

            // A null input is encrypted as an empty string, so the result is never null.
            var plainTextString = plainText ?? string.Empty;


            using (var rsaPublicKey = (RSACryptoServiceProvider)Certificate.PublicKey.Key)
            {
                // rsa does not encrypt with private key, throws exception
                // so we need to get the parameters and
                // create a new rsa with only public key params and encrypt that way.
                RSAParameters rsaKeyInfo = rsaPublicKey.ExportParameters(false);

                // Create a new RSA key and import the key information.
                using (RSACryptoServiceProvider rsa2 = new RSACryptoServiceProvider())
                {
                    // The new provider holds only the public parameters, so the encryption uses
                    // only the public key.
                    rsa2.ImportParameters(rsaKeyInfo);

                    // OAEP with SHA-1 caps the plaintext at the key size in bytes minus 42. For a
                    // 2048-bit key that is 256 - 42 = 214 UTF-8 bytes; longer input throws.
                    return Convert.ToBase64String(rsa2.Encrypt(Encoding.UTF8.GetBytes(plainTextString), true));
                }
            }

        }
        /// <summary>
        /// The input must be Base64. Its decoded bytes are hashed with SHA-1 and signed with the
        /// private key, and the signature is returned as Base64.
        /// </summary>
        public string SignDataToBase64(string base64ToSign)
        {
            if (!Certificate.HasPrivateKey) throw new CryptographicException("Certificate does not have a private key, one is required to sign data");
            // make sure the certificate is loaded
            if (Certificate == null)
                FindCertificate();
            // get the raw data
            var dataToSign = Convert.FromBase64String(base64ToSign);

            // sign the data with the private key
            using (var rsaPrivateKey = (RSACryptoServiceProvider)Certificate.PrivateKey)
            {
                return Convert.ToBase64String(rsaPrivateKey.SignData(dataToSign,
                    CryptoConfig.MapNameToOID("SHA1")));
            }
        }
        public bool ValidateSignedData(string base64ToValidate, string base64SignedData)
        {
            // convert to raw data
            var rawValidateData = Convert.FromBase64String(base64ToValidate);
            // convert signed data to byte
            var signedData = Convert.FromBase64String(base64SignedData);
            // find cert if not already there
            if (Certificate == null)
                FindCertificate();
            // return result
            using (var rsaPublicKey = Certificate.PublicKey.Key as RSACryptoServiceProvider)
            {
                // Verifies with SHA-1 against the certificate's public key. Both arguments must be
                // Base64, as produced by SignDataToBase64.
                return rsaPublicKey.VerifyData(rawValidateData, CryptoConfig.MapNameToOID("SHA1"), signedData);
            }

        }
        /// <summary>
        /// Returns false rather than throwing. The PFX is protected by the password argument, not
        /// by the password stored at construction.
        /// </summary>
        public bool WriteToPfx(string filename, string password)
        {
            try
            {
                // find the cert if we didn't already load it
                if (Certificate == null)
                    FindCertificate();

                // export the cert to base64
                var base64Cert = Convert.ToBase64String(Certificate.Export(X509ContentType.Pfx, password));

                // write it to the file
                File.WriteAllBytes(filename, Convert.FromBase64String(base64Cert));
                // Setting HasError to false also clears LastError, so a success wipes any earlier
                // error text.
                HasError = false;
            }
            catch (Exception e)
            {

                HasError = true;
                LastError = e.Message;

            }

            return !HasError;
        }

        /// <summary>
        /// Uses a default RSA key length of 2048 bits.
        /// </summary>
        public static X509Certificate2 CreateSelfSignedCertificate(string subjectName, string password)
        { return CreateSelfSignedCertificate(subjectName, password, 2048); }
        /// <summary>
        /// Builds a self-signed certificate with a new RSA key pair and returns it with an
        /// exportable private key. The password must not be null, because ToCharArray is called on
        /// it.
        /// </summary>
        public static X509Certificate2 CreateSelfSignedCertificate(string subjectName, string password, int keyLength)
        {
            var random = new SecureRandom(new CryptoApiRandomGenerator());

            // The Certificate Generator
            var certificateGenerator = new X509V3CertificateGenerator();

            // Serial Number
            BigInteger serialNumber = BigIntegers.CreateRandomInRange(
                BigInteger.One, BigInteger.ValueOf(Int64.MaxValue), random);
            // The serial number is random in the range 1 to Int64.MaxValue, so it fits in 63 bits
            // and is never zero.
            certificateGenerator.SetSerialNumber(serialNumber);

            // Signature Algorithm
            const string signatureAlgorithm = "SHA256WithRSA";
            certificateGenerator.SetSignatureAlgorithm(signatureAlgorithm);
            // Name
            var subjectDN = new Org.BouncyCastle.Asn1.X509.X509Name($"CN={subjectName}");
            // Using the subject as the issuer is what makes the certificate self-signed. For
            // subject "MyCert", both names are "CN=MyCert".
            Org.BouncyCastle.Asn1.X509.X509Name issuerDN = subjectDN;
            certificateGenerator.SetIssuerDN(issuerDN);
            certificateGenerator.SetSubjectDN(subjectDN);

            // Valid For
            var notBefore = DateTime.UtcNow.Date.AddDays(-1);
            // Validity starts at UTC midnight of the previous day, to allow for clock skew, and
            // lasts 50 years from that moment.
            var notAfter = notBefore.AddYears(50);

            certificateGenerator.SetNotBefore(notBefore);
            certificateGenerator.SetNotAfter(notAfter);

            // Subject Public Key
            var keyGenerationParameters = new KeyGenerationParameters(random, keyLength);

            var keyPairGenerator = new RsaKeyPairGenerator();
            keyPairGenerator.Init(keyGenerationParameters);
            var subjectKeyPair = keyPairGenerator.GenerateKeyPair();

            certificateGenerator.SetPublicKey(subjectKeyPair.Public);

            var keyPairPrivate = subjectKeyPair.Private;
            // Signs the certificate with its own private key, using SHA256WithRSA.
            X509Certificate certificate = certificateGenerator.Generate(keyPairPrivate, random);


            var store = new Org.BouncyCastle.Pkcs.Pkcs12StoreBuilder().Build();
            var name = certificate.SubjectDN.ToString();
            var certificateEntry = new X509CertificateEntry(certificate);
            store.SetCertificateEntry(name, certificateEntry);
            // The certificate and its key share the subject DN string as their alias, which ties
            // them together inside the PKCS#12 container.
            store.SetKeyEntry(name, new AsymmetricKeyEntry(subjectKeyPair.Private), new[] { certificateEntry });

            var stream = new MemoryStream();
            store.Save(stream, password.ToCharArray(), random);

            // Loads the PKCS#12 bytes back as a .NET certificate. PersistKeySet keeps the key
            // container, and Exportable allows later PFX and PEM export.
            return new X509Certificate2(stream.ToArray(), password, X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.Exportable);
        }

    }


}
