/*
 * Request carrying a passphrase hash, a private RSA key, a party salt and a salt, all as strings.
 */
namespace CalmeMex.Model.Common.V2Api
{
    public class EncryptionUpgradeParameters : RequestMessageBaseParameters
    {
        public string PassphraseHash { get; set; }
        public string RsaPrivate { get; set; }
        public string PartySalt { get; set; }
        public string Salt { get; set; }
    }
}
