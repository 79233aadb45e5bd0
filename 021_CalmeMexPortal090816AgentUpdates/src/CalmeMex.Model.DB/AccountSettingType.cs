namespace CalmeMex.Model.DB
{
    using System;
    using System.Collections.Generic;
    
    public partial class AccountSettingType
    {
        public AccountSettingType()
        {
            this.AccountSettings = new HashSet<AccountSetting>();
        }
    
        public int AccountSettingTypeId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
        public string Code { get; set; }
        public string DefaultValueText { get; set; }
        public Nullable<int> DefaultValueInt { get; set; }
        public int SettingTypeAreaId { get; set; }
    
        public virtual ICollection<AccountSetting> AccountSettings { get; set; }
        public virtual SettingTypeArea SettingTypeArea { get; set; }
    }
}
