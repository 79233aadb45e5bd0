namespace CalmeMex.Model.DB
{
    using System;
    using System.Collections.Generic;
    
    public partial class AccountDirectory
    {
        public AccountDirectory()
        {
            this.ADSyncHeaders = new HashSet<ADSyncHeader>();
            this.SystemUsers = new HashSet<SystemUser>();
            this.Parties = new HashSet<Party>();
        }
    
        public int AccountDirectoryId { get; set; }
        public string BaseDn { get; set; }
        public string Server { get; set; }
        public int Port { get; set; }
        public string Domain { get; set; }
        public string DomainUserName { get; set; }
        public string DomainUserPassword { get; set; }
        public Nullable<int> QueryPageSize { get; set; }
        public Nullable<int> QueryPageTimeLimitSeconds { get; set; }
        public string Query { get; set; }
        public bool Active { get; set; }
        public bool FastBindAvailable { get; set; }
        public bool IsAdam { get; set; }
        public bool UseSSL { get; set; }
        public int AccountId { get; set; }
        public int DirectoryStatusId { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
        public string AgentHostnameIp { get; set; }
        public int DirectorySyncTypeId { get; set; }
        public bool UploadUserAttributeChanges { get; set; }
    
        public virtual Account Account { get; set; }
        public virtual DirectoryStatus DirectoryStatu { get; set; }
        public virtual ICollection<ADSyncHeader> ADSyncHeaders { get; set; }
        public virtual ICollection<SystemUser> SystemUsers { get; set; }
        public virtual DirectorySyncType DirectorySyncType { get; set; }
        public virtual ICollection<Party> Parties { get; set; }
    }
}
