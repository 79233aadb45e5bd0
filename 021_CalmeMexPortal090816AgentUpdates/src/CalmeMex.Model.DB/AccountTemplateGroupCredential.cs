namespace CalmeMex.Model.DB
{
    using System;
    using System.Collections.Generic;
    
    public partial class AccountTemplateGroupCredential
    {
        public AccountTemplateGroupCredential()
        {
            this.DataSetInstanceTemplates = new HashSet<DataSetInstanceTemplate>();
        }
    
        public int AccountTemplateGroupCredentialId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int AccountId { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
    
        public virtual Account Account { get; set; }
        public virtual ICollection<DataSetInstanceTemplate> DataSetInstanceTemplates { get; set; }
    }
}
