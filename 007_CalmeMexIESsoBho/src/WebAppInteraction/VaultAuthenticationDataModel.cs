/*
 * Plain property bag of cipher strings, identifiers, a session value, an AES key string and an
 * authentication URL, with no validation or behaviour of its own.
 */
namespace CalmeMex.IE.SsoBho.WebAppInteraction
{
    public class VaultAuthenticationDataModel
    {
        public string SecureCacheUuid { get; set; }
        public string PersonKeyEncryptionKeyCipher { get; set; }
        public string PassphraseCipher { get; set; }
        public int SystemUserId { get; set; }
        public string SystemUserIdentifier { get; set; }
        public string SessionIdentifier { get; set; }
        public string JsonAesKey { get; set; }
        public string AuthenticationUrl { get; set; }
    }
}
