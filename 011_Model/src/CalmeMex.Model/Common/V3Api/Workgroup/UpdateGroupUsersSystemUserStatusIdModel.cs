/*
 * Sets one system user status id for the users of the group given by PartyId.
 */
namespace CalmeMex.Model.Common.V3Api.Workgroup
{
    public class UpdateGroupUsersSystemUserStatusIdModel
    {
        public int PartyId { get; set; }

        public int SystemUserStatusId { get; set; }
    }
}
