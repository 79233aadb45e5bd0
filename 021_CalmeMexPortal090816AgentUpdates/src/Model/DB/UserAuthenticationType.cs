/*
 * Lookup entity naming a kind of user authentication, referenced by
 * AccountAuthenticationConfiguration rows.
 */
using System;
using System.Collections.Generic;

namespace CalmeMex.Model.DB
{
    public class UserAuthenticationType
    {
        public UserAuthenticationType()
        {
            AccountAuthenticationConfigurations = new HashSet<AccountAuthenticationConfiguration>();
        }

        public int UserAuthenticationTypeId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime CreatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public int? ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
        /// <summary>
        /// IsSecondFactor is a nullable bool, so null is a third state. A test such as == true
        /// treats null the same as false.
        /// </summary>
        public bool? IsSecondFactor { get; set; }

        public virtual ICollection<AccountAuthenticationConfiguration> AccountAuthenticationConfigurations { get; set; }
    }
}
