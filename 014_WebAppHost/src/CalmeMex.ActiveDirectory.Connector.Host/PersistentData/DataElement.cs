/*
 * Entity describing one data element of a data set: its type, description, display order, flags
 * and a name of up to 120 characters.
 */
using System;
using System.Data.Entity.Spatial;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public partial class DataElement
    {
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int DataElementId { get; set; } // DataElementId
        public int DataElementTypeId { get; set; } // DataElementTypeId

        /// <summary>
        /// Indexed for lookups by DataSetId.
        /// </summary>
        [Index]
        public int DataSetId { get; set; } // DataSetId

        [StringLength(1000)]
        public string Description { get; set; } // Description (length: 1000)
        public int? DisplayOrder { get; set; } // DisplayOrder
        /// <summary>
        /// IsEncrypted is nullable while IsHidden and IsRequired are not, so callers reading it
        /// must handle null.
        /// </summary>
        public bool? IsEncrypted { get; set; } // IsEncrypted
        public bool IsHidden { get; set; } // IsHidden
        public bool IsRequired { get; set; } // IsRequired
        [StringLength(120)]
        public string Name { get; set; } // Name (length: 120)
    }
}
