namespace CalmeMex.Model.DB
{
    using System;
    
    public partial class AccountRolePasswordSimilarity
    {
        public int AccountRolePasswordSimilarityId { get; set; }
        public int PartyAccountRoleId { get; set; }
        public int PasswordSimilarityTypeId { get; set; }
        public int FromDataSetInstanceId { get; set; }
        public Nullable<int> ToDataSetInstanceId { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
    
        public virtual DataSetInstance DataSetInstance { get; set; }
        public virtual PartyAccountRole PartyAccountRole { get; set; }
        public virtual PasswordSimilarityType PasswordSimilarityType { get; set; }
        public virtual DataSetInstance DataSetInstance1 { get; set; }
    }
}
