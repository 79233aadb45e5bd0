namespace CalmeMex.Model.DB
{
    using System;
    using System.Collections.Generic;
    
    public partial class AccountRoleType
    {
        public AccountRoleType()
        {
            this.PartyAccountRoles = new HashSet<PartyAccountRole>();
            this.TransitionRequiredRoles = new HashSet<TransitionRequiredRole>();
        }
    
        public int AccountRoleTypeId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Nullable<int> DisplayOrder { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
    
        public virtual ICollection<PartyAccountRole> PartyAccountRoles { get; set; }
        public virtual ICollection<TransitionRequiredRole> TransitionRequiredRoles { get; set; }
    }
}
