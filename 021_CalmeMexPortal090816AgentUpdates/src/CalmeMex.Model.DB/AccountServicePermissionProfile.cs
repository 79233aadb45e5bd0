namespace CalmeMex.Model.DB
{
    using System;
    
    public partial class AccountServicePermissionProfile
    {
        public int AccountServicePermissionProfileId { get; set; }
        public Nullable<long> PermissionFlags { get; set; }
        public int AccountServiceId { get; set; }
        public int AccountPermissionProfileId { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
    
        public virtual AccountPermissionProfile AccountPermissionProfile { get; set; }
        public virtual AccountService AccountService { get; set; }
    }
}
