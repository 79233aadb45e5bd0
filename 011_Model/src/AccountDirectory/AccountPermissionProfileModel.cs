/*
 * Holds the name of one account permission profile, with no other data.
 */
using CalmeMex.Model.Common.Interfaces;
using CalmeMex.Model.Common.Models.Account;

namespace CalmeMex.Model.Common.Models
{
   public class AccountPermissionProfileModel
    {
       public string Name { get; set; }         
    }
}
