/*
 * Entity Framework entity for one element value of a template, holding it as text and optionally
 * as a float or an integer, with a key set by the caller.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalmeMex.EntraDirectory.Sync.Host.PersistentData
{
    public class TemplateElementInstance
    {
        public int DataElementId { get; set; }
        public int DataSetInstanceTemplateId { get; set; }
        public double? FloatValue { get; set; }
        public int? IntValue { get; set; }
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int TemplateElementInstanceId { get; set; }
        [MaxLength]
        public string Value { get; set; }
    }
}
