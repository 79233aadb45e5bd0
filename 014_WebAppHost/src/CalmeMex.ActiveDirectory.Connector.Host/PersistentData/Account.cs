// ReSharper disable RedundantUsingDirective
using System.Data.Entity.Spatial;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public partial class Account
    {
        /// <summary>
        /// The database does not generate this key, so every new Account must be given a unique
        /// AccountId before it is inserted.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int AccountId { get; set; } // AccountId

        /// <summary>
        /// A bare MaxLength attribute lets Entity Framework use the provider's largest column size
        /// rather than a fixed limit.
        /// </summary>
        [MaxLength]
        public string DecryptedEncryptionRsaCertificate { get; set; } // DecryptedEncryptionRsaCertificate
        /// <summary>
        /// The password columns carry no length attribute, so they take Entity Framework's default
        /// string mapping.
        /// </summary>
        public string DecryptedEncryptionRsaPassword { get; set; } // DecryptedEncryptionRsaPassword

        [MaxLength]
        public byte[] DecryptedEncryptionRsaPublicKey { get; set; } // DecryptedEncryptionRsaPublicKey

        [MaxLength]
        public string DecryptedSigningRsaCertificate { get; set; } // DecryptedSigningRsaCertificate
        public string DecryptedSigningRsaPassword { get; set; } // DecryptedSigningRsaPassword

        [MaxLength]
        public string EncryptionRsaCertificate { get; set; } // EncryptionRsaCertificate
        public string EncryptionRsaPassword { get; set; } // EncryptionRsaPassword

        [MaxLength]
        public string SigningRsaCertificate { get; set; } // SigningRsaCertificate
        public string SigningRsaPassword { get; set; } // SigningRsaPassword

        public Account()
        {
            // Runs the partial hook; with no implementing part it does nothing, so construction
            // leaves every property at its default.
            InitializePartial();
        }

        partial void InitializePartial();
    }
}
