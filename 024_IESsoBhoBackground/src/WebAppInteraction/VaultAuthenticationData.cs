/*
 * Holds session and user identifiers, cipher strings, a JSON key string and an authentication URL
 * as settable properties, with no logic of its own.
 */
namespace CalmeMex.IE.SsoBho.Background.WebAppInteraction
{
    public class VaultAuthenticationDataModel
    {
        #region LoginResult
        public string SecureCacheUuid { get; set; }

        public string PersonKeyEncryptionKeyCipher { get; set; }

        public string PassphraseCipher { get; set; }

        public int SystemUserId { get; set; }

        public string SystemUserIdentifier { get; set; }

        public string SessionIdentifier { get; set; }

        public string JsonAesKey { get; set; }

        public string AuthenticationUrl { get; set; }
        /// <summary>
        /// Nullable, unlike SystemUserId, so an absent session id stays null instead of becoming 0.
        /// </summary>
        public int? UserSessionId { get; set; }
        #endregion
    }
}
