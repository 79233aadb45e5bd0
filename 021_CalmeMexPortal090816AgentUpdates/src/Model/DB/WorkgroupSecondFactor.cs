/*
 * Assigns one AccountAuthenticationConfiguration as a second factor for the workgroup identified
 * by PartyId.
 */
using System;

namespace CalmeMex.Model.DB
{
    public class WorkgroupSecondFactor
    {
        public int WorkgroupSecondFactorId { get; set; }
        public int PartyId { get; set; }
        /// <summary>
        /// This key ends in upper-case ID, unlike the other ids, so queries and mappings must use
        /// that spelling.
        /// </summary>
        public int AccountAuthenticationConfigurationID { get; set; }
        public DateTime CreatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public int? ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }

        public virtual AccountAuthenticationConfiguration AccountAuthenticationConfiguration { get; set; }
        public virtual Workgroup Workgroup { get; set; }
    }
}
