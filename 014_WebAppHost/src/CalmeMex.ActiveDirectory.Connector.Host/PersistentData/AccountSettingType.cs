// ReSharper disable RedundantUsingDirective
using System;
using System.Data.Entity.Spatial;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public partial class AccountSettingType
    {
        /// <summary>
        /// The key is assigned by the caller; the database generates no value for it.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int AccountSettingTypeId { get; set; } // AccountSettingTypeId

        /// <summary>
        /// Entity Framework validation on save rejects a Code longer than 18 characters, and the
        /// limit also sizes the column.
        /// </summary>
        [StringLength(18)]
        public string Code { get; set; } // Code (length: 18)

        /// <summary>
        /// The default columns match the shape of AccountSetting's ValueInt and ValueText,
        /// including the 100-character text limit.
        /// </summary>
        public int? DefaultValueInt { get; set; } // DefaultValueInt

        [StringLength(100)]
        public string DefaultValueText { get; set; } // DefaultValueText (length: 100)

        [StringLength(1000)]
        public string Description { get; set; } // Description (length: 1000)

        [StringLength(120)]
        public string Name { get; set; } // Name (length: 120)

        /// <summary>
        /// Indexed for lookups by area.
        /// </summary>
        [Index]
        public int SettingTypeAreaId { get; set; } // SettingTypeAreaId

        public AccountSettingType()
        {
            InitializePartial();
        }

        partial void InitializePartial();
    }
}
