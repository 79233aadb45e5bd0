using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    /// <summary>
    /// A data set instance (a bookmark, key or note) as the V3 API hands it out, with the caller's role on it
    /// </summary>
    public class DataSetInstance3Model
    {
        public DataSetInstance3Model()
        {
            DataElementInstances = new List<DataElementInstanceModel>();
        }

        public int DataSetId { get; set; }
        public int DataSetInstanceId { get; set; }
        public int? DataSetInstanceTemplateId { get; set; }
        public int DataSetInstanceStatusId { get; set; }
        public bool Disabled { get; set; }
        public List<DataElementInstanceModel> DataElementInstances { get; set; }
        public DataSetInstanceRoleModel DataSetInstanceRole { get; set; }
        public DataSetInstanceRoleModel AdminDataSetInstanceRole { get; set; }
        public int OwningPartyId { get; set; }
        public string OwningPartyName { get; set; }
        public int EncryptingPartyId { get; set; }
        public int? EnforcedAccountAppAccessPolicyId { get; set; }
        public int? AccountAppAccessPolicyId { get; set; }
        public int? AccountTemplateGroupCredentialId { get; set; }
        public bool IsDecrypted { get; set; }
        public bool LockedByTemporalAvailabilities { get; set; }
        public bool InitiallyLockedByTemporalAvailabilities { get; set; }
        public bool LockedByAccountAppAccessPolicy { get; set; }
    }
}
