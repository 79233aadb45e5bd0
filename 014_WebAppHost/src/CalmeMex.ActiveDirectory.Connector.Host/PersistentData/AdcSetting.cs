/*
 * Defines a stored setting row: a description and a value of up to 500 characters, keyed by an
 * integer id.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public class AdcSetting
    {
        /// <summary>
        /// The database does not generate this key, so code must assign a unique id before each row
        /// is inserted.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int AdcConfigurationId { get; set; }

        public string Description { get; set; }

        [StringLength(500)]
        public string Value { get; set; }
    }
}
