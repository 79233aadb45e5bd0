/*
 * One login session of a SystemUser, with a key, IP address, expiry, and an optional reason
 * recorded on deactivation.
 */
using System;

namespace CalmeMex.Model.DB
{
    public class UserSession
    {
        public int UserSessionId { get; set; }
        public string SessionKey { get; set; }
        /// <summary>
        /// Active is a nullable bool, so an unset value is neither active nor inactive.
        /// </summary>
        public bool? Active { get; set; }
        public DateTime? ExpiresOn { get; set; }
        public string IPAddress { get; set; }
        public string DeactivationReason { get; set; }
        public DateTime CreatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public int? ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }

        public int SystemUserId { get; set; }

        public virtual SystemUser SystemUser { get; set; }
    }
}
