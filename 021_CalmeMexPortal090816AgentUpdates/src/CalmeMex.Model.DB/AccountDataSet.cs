namespace CalmeMex.Model.DB
{
    using System;
    using System.Collections.Generic;
    
    public partial class AccountDataSet
    {
        public AccountDataSet()
        {
            this.DataSetInstances = new HashSet<DataSetInstance>();
            this.DataSetInstanceTemplates = new HashSet<DataSetInstanceTemplate>();
        }
    
        public int AccountDataSetId { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
        public int Permissions { get; set; }
        public int AccountId { get; set; }
        public int DataSetId { get; set; }
    
        public virtual Account Account { get; set; }
        public virtual DataSet DataSet { get; set; }
        public virtual ICollection<DataSetInstance> DataSetInstances { get; set; }
        public virtual ICollection<DataSetInstanceTemplate> DataSetInstanceTemplates { get; set; }
    }
}
