/*
 * Entity Framework entity for a template child action row, with column sizes, an index and a key
 * set by the caller, all declared by attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalmeMex.EntraDirectory.Sync.Host.PersistentData
{
    public class TemplateChildAction
    {
        /// <summary>
        /// MaxLength with no length lets the column take the largest size the provider allows.
        /// </summary>
        [MaxLength]
        public string AutoTypeExpression { get; set; }
        [StringLength(250)]
        public string CaptionMatchRegexTemplate { get; set; }
        [StringLength(1000)]
        public string CaptionTitle { get; set; }
        public int ChildActionTriggerId { get; set; }
        public int ChildActionTypeId { get; set; }
        /// <summary>
        /// Indexed so rows can be looked up by their template id.
        /// </summary>
        [Index]
        public int DataSetInstanceTemplateId { get; set; }
        [StringLength(1000)]
        public string Description { get; set; }
        [StringLength(120)]
        public string Name { get; set; }
        public int? ParentTemplateChildActionId { get; set; }
        /// <summary>
        /// With DatabaseGeneratedOption.None the database creates no key, so each new row needs a
        /// unique id before it is saved.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int TemplateChildActionId { get; set; }
        [StringLength(1000)]
        public string URI { get; set; }
    }
}
