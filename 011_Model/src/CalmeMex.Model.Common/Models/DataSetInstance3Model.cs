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

        /// <summary>
        /// A copy of another instance, with copies of its data element instances and roles
        /// </summary>
        public DataSetInstance3Model(DataSetInstance3Model from)
        {
            DataSetId = from.DataSetId;
            DataSetInstanceId = from.DataSetInstanceId;
            DataSetInstanceTemplateId = from.DataSetInstanceTemplateId;
            DataSetInstanceStatusId = from.DataSetInstanceStatusId;
            Disabled = from.Disabled;
            DataElementInstances = from.DataElementInstances?.ConvertAll(o => new DataElementInstanceModel(o)) ?? new List<DataElementInstanceModel>();
            DataSetInstanceRole = from.DataSetInstanceRole == null ? null : new DataSetInstanceRoleModel(from.DataSetInstanceRole);
            AdminDataSetInstanceRole = from.AdminDataSetInstanceRole == null ? null : new DataSetInstanceRoleModel(from.AdminDataSetInstanceRole);
            OwningPartyId = from.OwningPartyId;
            OwningPartyName = from.OwningPartyName;
            EncryptingPartyId = from.EncryptingPartyId;
            EnforcedAccountAppAccessPolicyId = from.EnforcedAccountAppAccessPolicyId;
            AccountAppAccessPolicyId = from.AccountAppAccessPolicyId;
            AccountTemplateGroupCredentialId = from.AccountTemplateGroupCredentialId;
            IsDecrypted = from.IsDecrypted;
            LockedByTemporalAvailabilities = from.LockedByTemporalAvailabilities;
            InitiallyLockedByTemporalAvailabilities = from.InitiallyLockedByTemporalAvailabilities;
            LockedByAccountAppAccessPolicy = from.LockedByAccountAppAccessPolicy;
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
