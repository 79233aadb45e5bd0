namespace CalmeMex.Model.DB
{
    using System;
    using System.Collections.Generic;
    
    public partial class AccountAuthenticationQuestion
    {
        public AccountAuthenticationQuestion()
        {
            this.UserAuthenticationKnownAnswers = new HashSet<UserAuthenticationKnownAnswer>();
        }
    
        public int AccountAuthenticationQuestionId { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
        public string QuestionBody { get; set; }
        public Nullable<int> MinimumAnswerLength { get; set; }
        public Nullable<bool> IsActive { get; set; }
        public int AccountId { get; set; }
    
        public virtual Account Account { get; set; }
        public virtual ICollection<UserAuthenticationKnownAnswer> UserAuthenticationKnownAnswers { get; set; }
    }
}
