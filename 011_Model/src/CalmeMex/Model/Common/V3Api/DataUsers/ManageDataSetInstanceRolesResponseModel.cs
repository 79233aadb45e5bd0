/*
 * Reports role changes on a data set instance: added and updated roles as full models, removed
 * roles only as int ids.
 */
using System.Collections.Generic;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V3Api.DataSetSharing
{
    public class ManageDataSetInstanceRolesResponseModel
    {
        public List<DataSetInstanceRoleModel> AddedRoles { get; set; }
        public List<DataSetInstanceRoleModel> UpdatedRoles { get; set; }
        public List<int> RemovedRoles { get; set; }
    }
}
