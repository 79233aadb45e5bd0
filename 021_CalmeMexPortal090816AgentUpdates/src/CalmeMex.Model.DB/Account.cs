namespace CalmeMex.Model.DB
{
    using System;
    using System.Collections.Generic;
    
    public partial class Account
    {
        public Account()
        {
            this.AccountAuthenticationQuestions = new HashSet<AccountAuthenticationQuestion>();
            this.AccountDataSets = new HashSet<AccountDataSet>();
            this.AccountPayments = new HashSet<AccountPayment>();
            this.AccountServices = new HashSet<AccountService>();
            this.AccountTaxRates = new HashSet<AccountTaxRate>();
            this.BroadcastMessages = new HashSet<BroadcastMessage>();
            this.ClassificationSchemes = new HashSet<ClassificationScheme>();
            this.DataSets = new HashSet<DataSet>();
            this.GeneralLedgers = new HashSet<GeneralLedger>();
            this.PartyAccountRoles = new HashSet<PartyAccountRole>();
            this.PurchaseOrders = new HashSet<PurchaseOrder>();
            this.ServiceIpLoginScopes = new HashSet<ServiceIpLoginScope>();
            this.PartyContactMechanism = new HashSet<PartyContactMechanism>();
            this.AccountAuthenticationConfigurations = new HashSet<AccountAuthenticationConfiguration>();
            this.DomainAccountListingRules = new HashSet<DomainAccountListingRule>();
            this.AccountApiAccesses = new HashSet<AccountApiAccess>();
            this.AccountSettings = new HashSet<AccountSetting>();
            this.AccountDirectories = new HashSet<AccountDirectory>();
            this.ADSyncHeaders = new HashSet<ADSyncHeader>();
            this.AuditEntries = new HashSet<AuditEntry>();
            this.AccountTemplateGroupCredentials = new HashSet<AccountTemplateGroupCredential>();
            this.StateModelPayloads = new HashSet<StateModelPayload>();
            this.SamlAccountServiceProviders = new HashSet<SamlAccountServiceProvider>();
            this.AccountPermissionProfiles = new HashSet<AccountPermissionProfile>();
            this.AccountTemplatePasswordPolicies = new HashSet<AccountTemplatePasswordPolicy>();
            this.ChildAccountHierarchies = new HashSet<AccountHierarchy>();
            this.ParentAccountHierarchies = new HashSet<AccountHierarchy>();
            this.MigrationBusinessToAccounts = new HashSet<MigrationBusinessToAccount>();
        }
    
        public int AccountId { get; set; }
        public string AccountName { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
        public int AccountStatusId { get; set; }
        public bool TestAccount { get; set; }
        public string Identifier { get; set; }
        public string ReferringURL { get; set; }
        public string LandingPage { get; set; }
        public Nullable<System.DateTime> FirstVisitDate { get; set; }
        public int ChannelId { get; set; }
        public int CurrencyId { get; set; }
        public string StripeSubscriptionId { get; set; }
        public string SigningRsaPassword { get; set; }
        public string EncryptionRsaPassword { get; set; }
        public string SigningRsaCertificate { get; set; }
        public string EncryptionRsaCertificate { get; set; }
        public string ShortCode { get; set; }
        public int AccountTypeId { get; set; }
        public string Description { get; set; }
        public string LogonMessage { get; set; }
        public Nullable<int> PasswordPolicyId { get; set; }
    
        public virtual Channel Channel { get; set; }
        public virtual Currency Currency { get; set; }
        public virtual ICollection<AccountAuthenticationQuestion> AccountAuthenticationQuestions { get; set; }
        public virtual ICollection<AccountDataSet> AccountDataSets { get; set; }
        public virtual ICollection<AccountPayment> AccountPayments { get; set; }
        public virtual ICollection<AccountService> AccountServices { get; set; }
        public virtual ICollection<AccountTaxRate> AccountTaxRates { get; set; }
        public virtual ICollection<BroadcastMessage> BroadcastMessages { get; set; }
        public virtual ICollection<ClassificationScheme> ClassificationSchemes { get; set; }
        public virtual ICollection<DataSet> DataSets { get; set; }
        public virtual ICollection<GeneralLedger> GeneralLedgers { get; set; }
        public virtual ICollection<PartyAccountRole> PartyAccountRoles { get; set; }
        public virtual ICollection<PurchaseOrder> PurchaseOrders { get; set; }
        public virtual ICollection<ServiceIpLoginScope> ServiceIpLoginScopes { get; set; }
        public virtual ICollection<PartyContactMechanism> PartyContactMechanism { get; set; }
        public virtual ICollection<AccountAuthenticationConfiguration> AccountAuthenticationConfigurations { get; set; }
        public virtual AccountStatus AccountStatuses { get; set; }
        public virtual ICollection<DomainAccountListingRule> DomainAccountListingRules { get; set; }
        public virtual ICollection<AccountApiAccess> AccountApiAccesses { get; set; }
        public virtual ICollection<AccountSetting> AccountSettings { get; set; }
        public virtual ICollection<AccountDirectory> AccountDirectories { get; set; }
        public virtual ICollection<ADSyncHeader> ADSyncHeaders { get; set; }
        public virtual ICollection<AuditEntry> AuditEntries { get; set; }
        public virtual ICollection<AccountTemplateGroupCredential> AccountTemplateGroupCredentials { get; set; }
        public virtual ICollection<StateModelPayload> StateModelPayloads { get; set; }
        public virtual ICollection<SamlAccountServiceProvider> SamlAccountServiceProviders { get; set; }
        public virtual ICollection<AccountPermissionProfile> AccountPermissionProfiles { get; set; }
        public virtual ICollection<AccountTemplatePasswordPolicy> AccountTemplatePasswordPolicies { get; set; }
        public virtual AccountType AccountType { get; set; }
        public virtual ICollection<AccountHierarchy> ChildAccountHierarchies { get; set; }
        public virtual ICollection<AccountHierarchy> ParentAccountHierarchies { get; set; }
        public virtual ICollection<MigrationBusinessToAccount> MigrationBusinessToAccounts { get; set; }
        public virtual PasswordPolicy PasswordPolicy { get; set; }
    }
}
