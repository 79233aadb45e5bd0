/*
 * Carries an account identifier and email with an AD password, an RSA-encrypted AD password and an
 * encrypted organisation private RSA key.
 */
using Newtonsoft.Json;
using CalmeMex.Crypto.Models;

namespace CalmeMex.Model.Common.Models
{
    public class VerifyADPasswordRequestModel
    {
        public string AccountIdentifier { get; set; }
        public string ADPassword { get; set; }
        public string RsaEncryptedADPassword { get; set; }
        public string EncryptedOrganisationPrivateRsaKey { get; set; }
        public string Email { get; set; }
    }
}
