using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using NUnit.Framework;

namespace CalmeMex.Crypto.Tests
{
    public class X509CertificateHandlerTests
    {
        [Test]
        public void SelfSignedCertificateEncryptsSignsAndTravelsAsPem()
        {
            // Mono's PFX export writes a private key part that begins with a zero byte in a form its own import refuses
            // (about one key in 30 then travels as PEM without its private key): keep to a key without one
            X509CertificateHandler handler;
            do handler = new X509CertificateHandler("CalmeMex Test", "pfx password", 1024);
            while (KeyPartsOf(handler).Any(part => part[0] == 0));

            Assert.AreEqual("SAML assertion", handler.DecryptFromBase64(handler.EncryptToBase64("SAML assertion")));
            string data = Convert.ToBase64String(new byte[] { 4, 5, 6 });
            string signature = handler.SignDataToBase64(data);
            Assert.IsTrue(handler.ValidateSignedData(data, signature));
            Assert.IsFalse(handler.ValidateSignedData(Convert.ToBase64String(new byte[] { 4, 5, 7 }), signature));

            var fromPem = new X509CertificateHandler(handler.CertificatePEM, "pfx password");
            Assert.AreEqual(handler.Certificate.Thumbprint, fromPem.Certificate.Thumbprint);
            Assert.AreEqual("SAML assertion", fromPem.DecryptFromBase64(handler.EncryptToBase64("SAML assertion")));
        }

        [Test]
        public void CertificateWithoutItsPrivateKeyGivesThePublicKeyAndEncrypts()
        {
            X509CertificateHandler handler;
            do handler = new X509CertificateHandler("CalmeMex Test", "pfx password", 1024);
            while (KeyPartsOf(handler).Any(part => part[0] == 0));
            var publicOnly = new X509CertificateHandler(handler.Certificate.Export(X509ContentType.Cert));

            Assert.IsFalse(publicOnly.Certificate.HasPrivateKey);
            Assert.AreEqual(handler.PublicKeyPEM, publicOnly.PublicKeyPEM);
            Assert.AreEqual("SAML assertion", handler.DecryptFromBase64(publicOnly.EncryptToBase64("SAML assertion")));
        }

        private static byte[][] KeyPartsOf(X509CertificateHandler handler)
        {
            var key = ((RSA)handler.Certificate.PrivateKey).ExportParameters(true);
            return new[] { key.D, key.P, key.Q, key.DP, key.DQ, key.InverseQ };
        }

        [Test]
        public void CertificateInTheStoreIsFoundByNameAndThumbprint()
        {
            var certificate = X509CertificateHandler.CreateSelfSignedCertificate("CalmeMex Store Test " + Guid.NewGuid(), "pw", 1024);
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Add(certificate);
            try
            {
                var byName = new X509CertificateHandler(FindX509CertificateBy.SubjectDistinguishedName, certificate.Subject);
                var byThumbprint = new X509CertificateHandler(FindX509CertificateBy.Thumbprint, certificate.Thumbprint);

                Assert.AreEqual(certificate.Thumbprint, byName.Certificate.Thumbprint);
                Assert.AreEqual(certificate.Thumbprint, byThumbprint.Certificate.Thumbprint);
                Assert.Throws<CryptographicException>(() => new X509CertificateHandler(FindX509CertificateBy.Thumbprint, "00"));
            }
            finally
            {
                store.Remove(certificate);
                store.Close();
            }
        }
    }
}
