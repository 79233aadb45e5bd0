/*
 * Entity for a party with its external GUID (indexed, up to 50 characters), identifier, name,
 * type, salt, encryption version and RSA key pair, whose key texts have no length limit.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public class Party
    {
        public int EncryptionVersion { get; set; }

        [Index]
        [StringLength(50)]
        public string ExternalGUID { get; set; }


        [StringLength(1000)]
        public string ExternalIdentifier { get; set; }


        [StringLength(120)]
        public string Name { get; set; }


        /// <summary>
        /// The application assigns this key; the database does not generate it.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int PartyId { get; set; }


        [Index]
        public int PartyTypeId { get; set; }


        [MaxLength]
        public string PrivateRsaKey { get; set; }


        [MaxLength]
        public string PublicRsaKey { get; set; }


        [StringLength(200)]
        public string Salt { get; set; }

    }
}
