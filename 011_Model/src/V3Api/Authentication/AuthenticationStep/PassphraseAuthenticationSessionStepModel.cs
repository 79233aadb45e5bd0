/*
 * Step model chosen for type id 100, adding hash, salt and encryption version to the base step.
 */
namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep
{
    public class PassphraseAuthenticationSessionStepModel : BaseAuthenticationSessionStepModel
    {
        public string Hash { get; set; }
        public string Salt { get; set; }
        public int EncryptionVersion { get; set; }
    }
}
