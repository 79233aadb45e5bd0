/*
 * Pairs a service id with an account id.
 */
namespace CalmeMex.Model.Common.Models
{
    public class AccountServiceIdentifiersModel
    {
        public int ServiceId { get; set; }
        public int AccountId { get; set; }
    }
}
