namespace CalmeMex.Model.DB
{
    using System;
    
    public partial class AccountHierarchy
    {
        public int AccountHierarchyId { get; set; }
        public int ParentAccountId { get; set; }
        public int ChildAccountId { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
    
        public virtual Account ChildAccount { get; set; }
        public virtual Account ParentAccount { get; set; }
    }
}
