/*
 * Since-response for account settings. It closes the generic base over AccountSettingModel with
 * int, and the request constructor passes the request straight to the base.
 */
using CalmeMex.Model.Common.Models.Account;

namespace CalmeMex.Model.Common.Models
{
    public class AccountSettingsSinceResponseModel : AbstractSinceResponseModel<AccountSettingModel, int>
    {
        public AccountSettingsSinceResponseModel()
        {
        }
        public AccountSettingsSinceResponseModel(SinceRequestModel request)
            : base(request)
        {
        }
    }
}
