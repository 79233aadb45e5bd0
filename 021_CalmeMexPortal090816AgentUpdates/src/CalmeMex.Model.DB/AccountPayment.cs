namespace CalmeMex.Model.DB
{
    using System;
    
    public partial class AccountPayment
    {
        public int AccountPaymentId { get; set; }
        public decimal PaymentAmount { get; set; }
        public System.DateTime PaymentMadeOn { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
    
        public virtual Account Account { get; set; }
    }
}
