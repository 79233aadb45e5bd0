/*
 * Pairs a service id and name with whether the account has it enabled.
 */
namespace CalmeMex.Model.Common.Models.AccountService
{
    public class AccountServicesModel
    {
        public bool IsEnabledForAccount { get; set; }
        public int ServiceId { get; set; }
        public string ServiceName { get; set; }
    }
}
