namespace CalmeMex.Model.DB
{
    using System;
    
    public partial class AccountSetting
    {
        public int AccountSettingId { get; set; }
        public int AccountId { get; set; }
        public int AccountSettingTypeId { get; set; }
        public Nullable<int> PartyId { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
        public string ValueText { get; set; }
        public Nullable<int> ValueInt { get; set; }
    
        public virtual Account Account { get; set; }
        public virtual AccountSettingType AccountSettingType { get; set; }
        public virtual Party Party { get; set; }
    }
}
