/*
 * Builds a signed SAML 2.0 success response for one user and returns it as an XML string. The
 * single method fills in the response and a bearer assertion, encrypts the assertion with a
 * certificate built from the supplied public key bytes, and adds it to the response. It then
 * serializes the response to XML and signs that XML with a password-protected signing certificate.
 */
using ComponentSpace.SAML2;
using ComponentSpace.SAML2.Assertions;
using ComponentSpace.SAML2.Protocols;
using CalmeMex.Crypto;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Xml;

namespace CalmeMex.ActiveDirectory.Connector.Host.Model
{
    public class SAMLResponseGenerator
    {
        /// <summary>
        /// The destination and the confirmation recipient are built from the same apiServer and
        /// apiKey values, so both must be kept in step if one changes.
        /// </summary>
        public string GenerateResponse(string username, string apiKey, string apiServer, string decryptedSigningRsaCertificate, string decryptedSigningRsaPassword, byte[] decryptedEncryptionRsaPublicKey)
        {
            // Create a success SAML response.
            SAMLResponse samlResponse = new SAMLResponse();
            samlResponse.Destination = apiServer + "/Business/SAML/AssertionConsumerService?hashId=" + apiKey;
            Issuer issuer = new Issuer("https://idp-proxy.calmemex.com/" + apiKey);
            samlResponse.Issuer = issuer;
            samlResponse.Status = new Status("urn:oasis:names:tc:SAML:2.0:status:Success", null);

            // Create a SAML assertion.
            SAMLAssertion samlAssertion = new SAMLAssertion();
            samlAssertion.Issuer = issuer;
            // Reads the static EmailAddress field by reflection; GetValue takes null because the
            // field is static, and the result is used as the NameID format, marking the username
            // as an email address.
            string emailId = (string)typeof(SAMLIdentifiers.NameIdentifierFormats).GetField("EmailAddress").GetValue(null);
            Subject subject = new Subject(new NameID(username, null, null, emailId, null));
            SubjectConfirmation subjectConfirmation = new SubjectConfirmation("urn:oasis:names:tc:SAML:2.0:cm:bearer");
            SubjectConfirmationData subjectConfirmationData = new SubjectConfirmationData();
            subjectConfirmationData.Recipient = apiServer + "/Business/SAML/AssertionConsumerService?hashId=" + apiKey;
            subjectConfirmation.SubjectConfirmationData = subjectConfirmationData;
            subject.SubjectConfirmations.Add(subjectConfirmation);
            samlAssertion.Subject = subject;

            samlResponse.IssueInstant = DateTime.UtcNow;
            TimeSpan timeInterval = new TimeSpan(1, 0, 0);  // 1 hour.
            Conditions conditions = new Conditions(timeInterval);
            AudienceRestriction audienceRestriction = new AudienceRestriction();
            conditions.ConditionsList.Add(audienceRestriction);
            samlAssertion.Conditions = conditions;
            // Copies the conditions' end time onto the bearer confirmation, so the confirmation
            // expires with the one-hour window rather than separately.
            subjectConfirmationData.NotOnOrAfter = conditions.NotOnOrAfter;

            // Create the authentication statement.
            AuthnStatement authnStatement = new AuthnStatement();
            authnStatement.AuthnContext = new AuthnContext();
            authnStatement.AuthnContext.AuthnContextClassRef = new AuthnContextClassRef("Unspecified");
            samlAssertion.Statements.Add(authnStatement);
            AttributeStatement apiKeyAttributeStatement = new AttributeStatement();
            // Add attribute statement for apikey.
            apiKeyAttributeStatement.Attributes.Add(new SAMLAttribute("APIKey", "urn:oasis:names:tc:SAML:2.0:attrname-format:unspecified", null, apiKey));
            // The API key travels both in the Issuer URL and as this attribute inside the
            // assertion.
            samlAssertion.Statements.Add(apiKeyAttributeStatement);

            string blockEncryptionAlgorithmUri = "http://www.w3.org/2001/04/xmlenc#aes256-cbc";
            string keyEncryptionAlgorithmUri = "http://www.w3.org/2001/04/xmlenc#rsa-1_5";
            // Only the public key bytes are needed here, since the assertion is encrypted for the
            // recipient; the signing key is loaded separately below.
            X509Certificate2 x509Certificate2 = new X509Certificate2(decryptedEncryptionRsaPublicKey);
            XmlElement encryptedAssertionXmlElement = new EncryptedAssertion(samlAssertion, x509Certificate2, new EncryptionMethod(keyEncryptionAlgorithmUri),
                    new EncryptionMethod(blockEncryptionAlgorithmUri)).ToXml();
            // The encrypted element is added in place of the plain assertion, so the assertion's
            // contents appear in the response only in encrypted form.
            samlResponse.Assertions.Add(encryptedAssertionXmlElement);

            // Generate the SAML response XML.
            XmlElement samlResponseXmlElement = samlResponse.ToXml();

            // Sign the SAML response.
            X509CertificateHandler x509CertificateHandler = new X509CertificateHandler(decryptedSigningRsaCertificate, decryptedSigningRsaPassword);
            X509Certificate2 signingCertificate = x509CertificateHandler.Certificate;
            // The private key is cast to RSACryptoServiceProvider, and a key of another type makes
            // this cast throw. When the provider type is 24, no signature algorithm is passed and
            // the library's default is used. Any other provider type names RSA-SHA1 explicitly.
            if (((RSACryptoServiceProvider)x509CertificateHandler.Certificate.PrivateKey).CspKeyContainerInfo.ProviderType == 24)
            {
                SAMLMessageSignature.Generate(samlResponseXmlElement, signingCertificate.PrivateKey, signingCertificate,
                        null, null, null);
            }
            else
            {
                SAMLMessageSignature.Generate(samlResponseXmlElement, signingCertificate.PrivateKey, signingCertificate,
                        null, null, "http://www.w3.org/2000/09/xmldsig#rsa-sha1");
            }
            // Signing acts on the already serialized element, so any change to it after this point
            // would break the signature.
            return samlResponseXmlElement.OuterXml;
        }
    }
}
