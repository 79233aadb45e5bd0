/*
 * Lists the party roles to add, update and remove in one change to a user's workgroups; none of
 * the lists is initialised here.
 */
using System.Collections.Generic;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V3Api.Workgroup
{
    public class ManageUserWorkgroupsModel
    {
        public List<PartyRoleModel> RolesToAdd { get; set; }
        public List<PartyRoleModel> RolesToUpdate { get; set; }
        public List<PartyRoleModel> RolesToRemove { get; set; }
    }
}
