/*
 * Entity holding one typed setting for a party, looked up by the indexed PartyId and
 * PartySettingTypeId. The value sits in the nullable ValueInt or in ValueText of up to 100
 * characters, with metadata of up to 1500 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public class PartySetting
    {
        [StringLength(1500)]
        public string Metadata { get; set; }


        [Index]
        public int PartyId { get; set; }


        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int PartySettingId { get; set; }


        [Index]
        public int PartySettingTypeId { get; set; }

        public int? ValueInt { get; set; }


        [StringLength(100)]
        public string ValueText { get; set; }

    }
}
