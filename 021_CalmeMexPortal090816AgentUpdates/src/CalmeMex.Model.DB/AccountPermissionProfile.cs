namespace CalmeMex.Model.DB
{
    using System;
    using System.Collections.Generic;
    
    public partial class AccountPermissionProfile
    {
        public AccountPermissionProfile()
        {
            this.AccountServicePermissionProfiles = new HashSet<AccountServicePermissionProfile>();
            this.PartyPermissonProfiles = new HashSet<PartyPermissonProfile>();
        }
    
        public int AccountPermissionProfileId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Default { get; set; }
        public int AccountId { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
    
        public virtual Account Account { get; set; }
        public virtual ICollection<AccountServicePermissionProfile> AccountServicePermissionProfiles { get; set; }
        public virtual ICollection<PartyPermissonProfile> PartyPermissonProfiles { get; set; }
    }
}
