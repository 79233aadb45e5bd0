/*
 * Entity defining a party setting type: a code of up to 18 characters, a name, a description, and
 * a default integer or text value. The default text allows up to 100 characters, the same as
 * PartySetting.ValueText, and the key is assigned by the application.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public class PartySettingType
    {
        [StringLength(18)]
        public string Code { get; set; }

        public int? DefaultValueInt { get; set; }


        [StringLength(100)]
        public string DefaultValueText { get; set; }


        [StringLength(1000)]
        public string Description { get; set; }


        [StringLength(120)]
        public string Name { get; set; }


        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int PartySettingTypeId { get; set; }

    }
}
