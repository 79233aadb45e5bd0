/*
 * Extends the base authentication step with an Active Directory password in plain, RSA-encrypted
 * and hashed forms. It also carries the organisation's public key, a salt and an EncryptPassword
 * flag.
 */
namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep
{
    public class ADPasswordAuthenticationSessionStepModel : BaseAuthenticationSessionStepModel
    {
        public string ADPassword { get; set; }
        public string RsaEncryptedADPassword { get; set; }

        public string OrganisationPublicRsaKey { get; set; }
        public string Salt { get; set; }
        public string HashedADPassword { get; set; }
        public bool EncryptPassword { get; set; }
    }
}
