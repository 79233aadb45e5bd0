namespace CalmeMex.Model.Common.V2Api
{
    #region Using Directives

    using System;
    using DesktopClient;
    using Models;

    #endregion

    /// <summary>
    /// Client: Desktop. Login result
    /// </summary>
    public class DesktopUserContext
    {
        /// <summary>
        /// Result from the login process
        /// </summary>
        public V3Api.LoginResult3 LoginResult { get; set; }

        public V3Api.LoginResult3 LoginResult3 => LoginResult;

        /// <summary>
        /// Type of login (Which credential window requires to be displayed)
        /// </summary>
        public AdDesktopLogonType LogonType { get; set; }

        /// <summary>
        /// Stored in memory only.
        /// Once the desktop service / client is restarted, it will need to be re-entered.
        /// </summary>
        public string PassPhraseText { get; set; }

        /// <summary>
        /// Person AES Key (once decrypted)
        /// </summary>
        public string PersonAesKeyBase64 { get; set; }

        /// <summary>
        /// Client side only - whether the user must change their passphrase due to encryption changes
        /// </summary>
        public bool EncryptionUpgradeRequired { get; set; }

        /// <summary>
        /// Client side only - whether the user would be able to change their passphrase to achieve encryption upgrade
        /// </summary>
        public bool EncryptionUpgradePossible { get; set; }

        public string PassPhraseClientHash
        {
            get; set;
        }

        private string _partySaltBase64;

        /// <summary>
        /// Party Salt - Server Stored Salt
        /// </summary>
        public string PartySaltBase64
        {
            get
            {
                // With no user, the salt lives only in the backing field. Otherwise an empty user
                // salt is back-filled from the field, so this getter can write into
                // LoginResult.User, even a null if the field was never set.
                if (LoginResult == null || LoginResult.User == null)
                    return _partySaltBase64;

                if (string.IsNullOrEmpty(LoginResult.User.PartySaltBase64))
                    LoginResult.User.PartySaltBase64 = _partySaltBase64;

                return LoginResult.User.PartySaltBase64;
            }
            set
            {
                // Both copies are kept so that a salt set before LoginResult has a user is not
                // lost once a user is attached.
                _partySaltBase64 = value;

                if (LoginResult != null && LoginResult.User != null)
                    LoginResult.User.PartySaltBase64 = value;
            }
        }

        public byte[] PartySaltByteArray
        {
            get
            {
                // An empty string gives an empty array. Text that is not valid Base64 throws
                // FormatException.
                return PartySaltBase64 == null ? null : Convert.FromBase64String(this.PartySaltBase64);
            }
        }

        public byte[] PassPhraseSaltByteArray => PassPhraseSaltBase64 == null ? 
            null : 
            Convert.FromBase64String(this.PassPhraseSaltBase64);

        private string _passPhraseSaltBase64;

        /// <summary>
        /// Pass Phrase Salt - Server Stored Salt
        /// </summary>
        public string PassPhraseSaltBase64
        {
            get
            {
                if (LoginResult == null || LoginResult.User == null)
                    return _passPhraseSaltBase64;

                // Same back-fill rule as PartySaltBase64.
                if (string.IsNullOrEmpty(LoginResult.User.PassPhraseSaltBase64))
                    LoginResult.User.PassPhraseSaltBase64 = _passPhraseSaltBase64;

                return LoginResult.User.PassPhraseSaltBase64;
            }
            set
            {
                _passPhraseSaltBase64 = value;

                if (LoginResult != null && LoginResult.User != null)
                    LoginResult.User.PassPhraseSaltBase64 = value;
            }
        }

        /// <summary>
        /// False when there is no user, rather than throwing.
        /// </summary>
        public bool HasServerPassPhraseSet => !(LoginResult?.User == null) && LoginResult.User.HasPassPhraseSet;

        public bool HasPassPhrase => !string.IsNullOrWhiteSpace(PassPhraseText);

        public bool HasEncryptedPersonAesKey => LoginResult3 != null &&
                                                !string.IsNullOrWhiteSpace(LoginResult3.EncryptedPersonKey) &&
                                                !string.IsNullOrWhiteSpace(LoginResult3.EncryptedPersonKeyKey);
        public bool HasClearPersonAesKeyKey => !string.IsNullOrWhiteSpace(LoginResult3?.ClearPersonKeyKey);

        public bool HasClearPersonAesKey => !string.IsNullOrWhiteSpace(PersonAesKeyBase64);

        /// <summary>
        /// Needs both encrypted key fields, plus either the entered pass phrase or a clear key-key
        /// to unlock them.
        /// </summary>
        public bool CouldDecryptPersonAesKey => (HasPassPhrase || HasClearPersonAesKeyKey) && HasEncryptedPersonAesKey;

        /// <summary>
        /// Something in memory... don't need to be saving to disk
        /// </summary>
        public string ServiceUri { get; set; }

        public bool AdcIsContactable { get; set; }

        public DesktopUserContext()
        {
            // Starts with an empty result, so LoginResult is never null after this constructor.
            // The other constructor accepts whatever is passed, including null.
            LoginResult = new V3Api.LoginResult3();
        }

        public DesktopUserContext(V3Api.LoginResult3 loginResult)
        {
            LoginResult = loginResult;
        }
    }
}
