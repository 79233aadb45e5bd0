namespace CalmeMex.Model.DB
{
    using System;
    
    public partial class AccountTaxRate
    {
        public int AccountTaxRateId { get; set; }
        public System.DateTime StartDate { get; set; }
        public Nullable<System.DateTime> EndDate { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
    
        public virtual Account Account { get; set; }
        public virtual TaxRate TaxRate { get; set; }
    }
}
