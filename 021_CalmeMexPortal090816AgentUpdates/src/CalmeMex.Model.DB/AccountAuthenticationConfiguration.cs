namespace CalmeMex.Model.DB
{
    using System;
    using System.Collections.Generic;
    
    public partial class AccountAuthenticationConfiguration : IEffectiveDate
    {
        public AccountAuthenticationConfiguration()
        {
            this.UserSecureAuthentications = new HashSet<UserSecureAuthentication>();
            this.WorkgroupSecondFactors = new HashSet<WorkgroupSecondFactor>();
        }
    
        public int AccountAuthenticationConfigurationID { get; set; }
        public Nullable<bool> QAIsCaseSensitive { get; set; }
        public Nullable<int> PresentationOrder { get; set; }
        public System.DateTime StartDate { get; set; }
        public Nullable<System.DateTime> EndDate { get; set; }
        public int AccountId { get; set; }
        public int ServiceId { get; set; }
        public int UserAuthenticationTypeId { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
        public bool NewDeviceOnly { get; set; }
        public Nullable<int> LoginErrorMaxFailedAttempts { get; set; }
        public Nullable<int> LoginErrorPeriodMins { get; set; }
        public int LoginErrorActionId { get; set; }
        public Nullable<int> QANumberCorrectToPass { get; set; }
        public Nullable<int> QANumberQuestionsToPrefill { get; set; }
        public Nullable<int> QANumberQuestionsToAnswer { get; set; }
        public int LockoutPeriodMins { get; set; }
        public Nullable<int> GracePeriodDays { get; set; }
        public string SerializedData { get; set; }
    
        public virtual Account Account { get; set; }
        public virtual Service Service { get; set; }
        public virtual UserAuthenticationType UserAuthenticationType { get; set; }
        public virtual ICollection<UserSecureAuthentication> UserSecureAuthentications { get; set; }
        public virtual LoginErrorAction LoginErrorAction { get; set; }
        public virtual ICollection<WorkgroupSecondFactor> WorkgroupSecondFactors { get; set; }
    }
}
