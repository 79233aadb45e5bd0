/*
 * Groups one account's name and id with its users.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class AccountUsersModel
    {
        public AccountUsersModel()
        {
            // Starting with an empty list lets callers add users without a null check, though the
            // public setter can still replace it with null.
            AccountParties = new List<AccountUserModel>();
        }
        public string AccountName { get; set; }
        public int AccountId { get; set; }
        public List<AccountUserModel> AccountParties { get; set; }
    }
}
