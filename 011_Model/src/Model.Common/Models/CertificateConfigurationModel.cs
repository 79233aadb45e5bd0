/*
 * Holds a certificate fingerprint alongside PEM, text and CER renderings of the certificate.
 */
namespace CalmeMex.Model.Common.Models
{
    public class CertificateConfigurationModel
	{
		public string Fingerprint { get; set; }
		public string PEMCertificate { get; set; }
		public string TextCertificate { get; set; }
		public string CERCertificate { get; set; }
	}
}
