/*
 * Carries an API key, an optional directory id and an account id, which is held here as a string.
 */
namespace CalmeMex.Model.Common.V2Api.SAML
{
    public class AccountAgentCertificateRequestModel
    {
        public string ApiKey { get; set; }
        

        public string AccountId { get; set; }
        public int? AccountDirectoryId { get; set; }
    }
}
