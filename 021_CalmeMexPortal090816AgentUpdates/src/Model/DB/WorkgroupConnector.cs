/*
 * Links a workgroup, identified by PartyId, to a SamlAccountServiceProvider, with audit fields and
 * a RowVersion.
 */
using System;

namespace CalmeMex.Model.DB
{
    public class WorkgroupConnector
    {
        public int WorkgroupConnectorId { get; set; }
        public int SamlAccountServiceProviderId { get; set; }
        public int PartyId { get; set; }
        public DateTime CreatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public int? ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }

        public virtual SamlAccountServiceProvider SamlAccountServiceProvider { get; set; }
        public virtual Workgroup Workgroup { get; set; }
    }
}
