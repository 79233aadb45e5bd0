/*
 * Filters an account services lookup to a single account id.
 */
namespace CalmeMex.Model.Common.Searching
{
    public class AccountServicesSearchParameters
    {
        public int AccountId { get; set; }
    }
}
