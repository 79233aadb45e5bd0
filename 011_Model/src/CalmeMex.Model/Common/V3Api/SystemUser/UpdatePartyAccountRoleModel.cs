/*
 * Sets the account role type id for one party.
 */
namespace CalmeMex.Model.Common.V3Api.SystemUser
{
    public class UpdatePartyAccountRoleModel
    {
        public int PartyId { get; set; }

        public int AccountRoleTypeId { get; set; }
    }
}
