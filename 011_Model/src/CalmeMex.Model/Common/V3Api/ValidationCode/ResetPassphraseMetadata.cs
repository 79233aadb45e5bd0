using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V3Api.ValidationCode
{
    /// <summary>
    /// Required metadata for a validation code to be used for resetting a hard token's passphrase
    /// </summary>
    public class ResetPassphraseMetadata
    {
        /// <summary>
        /// The validation code's salt
        /// </summary>
        public string Salt { get; set; }

        /// <summary>
        /// The hashed code.
        /// </summary>
        public string Hash { get; set; }

        /// <summary>
        /// The validation code itself.
        /// </summary>
        public string ValidationCode { get; set; }

        /// <summary>
        /// The user performing the reset.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// the encryption version used by the system-user.
        /// </summary>
        public int EncryptionVersion { get; set; }

        /// <summary>
        /// CalmeMex Domain which the user is logging in to.
        /// </summary>
        public string CalmeMexDomain { get; set; }

        /// <summary>
        /// The passphrase policy for the account which triggerd the reset.
        /// </summary>
        public PasswordPolicyModel PasswordPolicy { get; set; }
    }
}
