/*
 * Returns an account's id and name with its list of services, plus the response fields inherited
 * from ApiBaseResponse.
 */
using CalmeMex.Model.Common.V2Api;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models.AccountService
{
    public class AccountWithAccountServicesModel : ApiBaseResponse
    {
        public int AccountId { get; set; }
        public string AccountName { get; set; }
        public List<AccountServicesModel> AccountServices { get; set; }
    }
}
