/*
 * Returns workgroups and organisation units as group models plus a list of users; TotalUsersCount
 * is kept apart from that list, so it can differ from Users.Count.
 */
using System.Collections.Generic;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Models.Workgroup;

namespace CalmeMex.Model.Common.V3Api.Workgroup
{
    public class GroupsModel
    {
        public List<GroupModel> Workgroups { get; set; }
        public List<GroupModel> OrganisationUnits { get; set; }
        public List<PersonModel> Users { get; set; }
        public int TotalUsersCount { get; set; }
    }
}
