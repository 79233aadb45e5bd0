namespace CalmeMex.Model.DB
{
    using System;
    using System.Collections.Generic;
    
    public partial class AccountService
    {
        public AccountService()
        {
            this.AccountWhiteLabels = new HashSet<AccountWhiteLabel>();
            this.AccountWhiteLabels1 = new HashSet<AccountWhiteLabel>();
            this.ServiceSubscriptions = new HashSet<ServiceSubscription>();
            this.WhiteLabelContactMessageContents = new HashSet<WhiteLabelContactMessageContent>();
            this.AccountServicePermissionProfiles = new HashSet<AccountServicePermissionProfile>();
            this.PartyAccountServices = new HashSet<PartyAccountService>();
        }
    
        public int AccountServiceId { get; set; }
        public System.DateTime StartDate { get; set; }
        public Nullable<System.DateTime> EndDate { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
        public Nullable<int> MaxNumDataSetInstances { get; set; }
        public Nullable<int> MaxNumUsers { get; set; }
        public Nullable<int> ServiceUiConfigurationId { get; set; }
        public int AccountId { get; set; }
        public int ServiceId { get; set; }
    
        public virtual Account Account { get; set; }
        public virtual Service Service { get; set; }
        public virtual ICollection<AccountWhiteLabel> AccountWhiteLabels { get; set; }
        public virtual ICollection<AccountWhiteLabel> AccountWhiteLabels1 { get; set; }
        public virtual ICollection<ServiceSubscription> ServiceSubscriptions { get; set; }
        public virtual ICollection<WhiteLabelContactMessageContent> WhiteLabelContactMessageContents { get; set; }
        public virtual ServiceUiConfiguration ServiceUiConfiguration { get; set; }
        public virtual ICollection<AccountServicePermissionProfile> AccountServicePermissionProfiles { get; set; }
        public virtual ICollection<PartyAccountService> PartyAccountServices { get; set; }
    }
}
