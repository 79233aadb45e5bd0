/*
 * Request model that pairs a short code string with a service id.
 */
namespace CalmeMex.Model.Common.V3Api.Account
{
    #region Using Directives



    #endregion

    public class AccountWhitelabelRequestModel
    {
        #region Properties

        public string ShortCode { get; set; }

        public int ServiceId { get; set; }

        #endregion
    }
}
