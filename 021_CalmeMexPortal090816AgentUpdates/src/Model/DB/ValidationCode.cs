/*
 * Validation code issued to a SystemUser for one ContactMechanismType and one ValidationCodeType,
 * with a Validated flag and an optional expiry.
 */
using System;

namespace CalmeMex.Model.DB
{
    public class ValidationCode
    {
        public int ValidationCodeId { get; set; }
        /// <summary>
        /// The code text sits in ValidationCode1 because C# does not allow a member to share its
        /// enclosing class's name.
        /// </summary>
        public string ValidationCode1 { get; set; }
        public bool Validated { get; set; }
        /// <summary>
        /// ExpiresOn is nullable, so a code may carry no expiry at all.
        /// </summary>
        public DateTime? ExpiresOn { get; set; }
        public DateTime CreatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public int? ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
        public int SystemUserId { get; set; }
        public int ContactMechanismTypeId { get; set; }
        public int ValidationCodeTypeId { get; set; }

        public virtual ValidationCodeType ValidationCodeType { get; set; }
        public virtual ContactMechanismType ContactMechanismType { get; set; }
        public virtual SystemUser SystemUser { get; set; }
    }
}
