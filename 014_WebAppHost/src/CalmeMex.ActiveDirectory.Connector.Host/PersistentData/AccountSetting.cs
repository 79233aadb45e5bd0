// ReSharper disable RedundantUsingDirective
using System;
using System.Data.Entity.Spatial;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public partial class AccountSetting
    {
        /// <summary>
        /// The key is assigned by the caller; the database generates no value for it.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int AccountSettingId { get; set; } // AccountSettingId

        /// <summary>
        /// Virtual, so Entity Framework can lazy-load the type when proxies are enabled;
        /// AccountSettingTypeId holds the same link as an indexed plain value.
        /// </summary>
        public virtual AccountSettingType AccountSettingType { get; set; } // FK_AccountSettings_AccountSettingTypes
        [Index]
        public int AccountSettingTypeId { get; set; } // AccountSettingTypeId
        /// <summary>
        /// The value columns are all nullable, so a setting may hold an integer, text of up to 100
        /// characters, both or neither.
        /// </summary>
        public int? PartyId { get; set; } // PartyId
        public int? ValueInt { get; set; } // ValueInt

        [StringLength(100)]
        public string ValueText { get; set; } // ValueText (length: 100)

        public AccountSetting()
        {
            InitializePartial();
        }

        partial void InitializePartial();
    }
}
