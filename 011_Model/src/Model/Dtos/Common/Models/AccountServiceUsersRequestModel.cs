/*
 * Request model naming a service and an account by id.
 */
namespace CalmeMex.Model.Common.V2Api
{
    public class AccountServiceUsersRequestModel
    {
        public int ServiceId { get; set; }
        public int AccountId { get; set; }
    }
}
