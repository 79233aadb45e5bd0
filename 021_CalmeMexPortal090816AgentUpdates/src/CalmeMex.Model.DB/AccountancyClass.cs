namespace CalmeMex.Model.DB
{
    using System;
    using System.Collections.Generic;
    
    public partial class AccountancyClass
    {
        public AccountancyClass()
        {
            this.GeneralLedgers = new HashSet<GeneralLedger>();
        }
    
        public int AccountancyClassId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string TransactionTableName { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
    
        public virtual ICollection<GeneralLedger> GeneralLedgers { get; set; }
    }
}
