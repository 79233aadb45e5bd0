/*
 * Assigns a party an account role type within one account.
 */
namespace CalmeMex.Model.Common.Models
{
    public class PartyAccountRoleModel
    {
        public int PartyAccountRoleId { get; set; }
        public int AccountRoleTypeId { get; set; }
        public int AccountId { get; set; }
        public int PartyId { get; set; }
    }
}
