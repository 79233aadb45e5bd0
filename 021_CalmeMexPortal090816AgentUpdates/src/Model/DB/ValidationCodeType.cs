/*
 * Lookup entity naming a validation code type. Its ValidationCodes collection lists every code of
 * that type.
 */
using System;
using System.Collections.Generic;

namespace CalmeMex.Model.DB
{
    public class ValidationCodeType
    {
        /// <summary>
        /// The collection starts as an empty HashSet, so new types can take codes without a null
        /// check.
        /// </summary>
        public ValidationCodeType()
        {
            ValidationCodes = new HashSet<ValidationCode>();
        }

        public int ValidationCodeTypeId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime CreatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public int? ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }

        public virtual ICollection<ValidationCode> ValidationCodes { get; set; }
    }
}
