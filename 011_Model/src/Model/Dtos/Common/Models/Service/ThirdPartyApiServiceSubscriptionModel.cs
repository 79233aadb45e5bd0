/*
 * Subscription of an account to a declared third party API service. It carries the linked
 * declaration model, a PEM certificate and its password, and the JWT issuer, audience, subject and
 * algorithm settings used for signing.
 */
namespace CalmeMex.Model.Common.Models
{
    public class ThirdPartyApiServiceSubscriptionModel
    {
        public int AccountThirdPartyApiServiceSubscriptionId { get; set; }
        public int ThirdPartyApiSubscriptionId { get; set; }
        public int DeclaredThirdPartyApiServiceId { get; set; }

        public DeclaredThirdPartyApiServiceModel DeclaredThirdPartyApiService { get; set; }

        public string SigningCertificatePem { get; set; }
        public string SigningCertificatePassword { get; set; }
        public string JwtIssuer { get; set; }
        public string JwtAudience { get; set; }
        public string JwtSubject { get; set; }
        public string JwtSigningSecurityAlgorithm { get; set; }
    }
}
