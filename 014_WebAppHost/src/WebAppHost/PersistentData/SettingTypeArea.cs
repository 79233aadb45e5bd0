/*
 * Entity naming a setting type area by a code of up to 18 characters, a name of up to 120 and a
 * description of up to 1000, keyed by an application-assigned id.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public class SettingTypeArea
    {
        [StringLength(18)]
        public string Code { get; set; }


        [StringLength(1000)]
        public string Description { get; set; }


        [StringLength(120)]
        public string Name { get; set; }


        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int SettingTypeAreaId { get; set; }

    }
}
