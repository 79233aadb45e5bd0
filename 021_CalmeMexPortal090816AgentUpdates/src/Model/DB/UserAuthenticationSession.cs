/*
 * One authentication session of a SystemUser against a Service. It carries a status, an optional
 * validation code with expiry and completion times, and the steps taken.
 */
using System;
using System.Collections.Generic;

namespace CalmeMex.Model.DB
{
    public class UserAuthenticationSession
    {
        /// <summary>
        /// Steps start as an empty HashSet, so a new session can take steps before it is saved.
        /// </summary>
        public UserAuthenticationSession()
        {
            AuthenticationSessionSteps = new HashSet<AuthenticationSessionStep>();
        }

        public int UserAuthenticationSessionId { get; set; }
        public string ValidationCode { get; set; }
        /// <summary>
        /// Both times are nullable, so null means no expiry was set and no completion has been
        /// recorded yet.
        /// </summary>
        public DateTime? ValidationCodeExpiresOn { get; set; }
        public DateTime? ValidationCompletedOn { get; set; }
        public DateTime CreatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public int? ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
        public int ServiceId { get; set; }
        /// <summary>
        /// The status is required; the related AuthenticationSessionStatus entity is reached
        /// through its navigation property.
        /// </summary>
        public int AuthenticationSessionStatusId { get; set; }
        public int SystemUserId { get; set; }

        public virtual AuthenticationSessionStatus AuthenticationSessionStatus { get; set; }
        public virtual ICollection<AuthenticationSessionStep> AuthenticationSessionSteps { get; set; }
        public virtual SystemUser SystemUser { get; set; }
        public virtual Service Service { get; set; }
    }
}
