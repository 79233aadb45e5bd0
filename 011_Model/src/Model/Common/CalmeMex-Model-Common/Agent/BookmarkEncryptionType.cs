namespace CalmeMex.Model.Common.DesktopClient
{
    /// <summary>
    /// The possible bookmark encryption keys, for passwords.
    /// </summary>
    public enum BookmarkEncryptionType
    {
        /// <summary>
        /// Password protected
        /// </summary>
        PassPhrase,

        /// <summary>
        /// Encrypted with an AES key that was generated specially for the account.
        /// </summary>
        PersonAesKey,
    }
}
