/*
 * Since-response for party settings. It closes the generic base over PartySettingModel with int,
 * and the request constructor hands the request to the base unchanged.
 */
using CalmeMex.Model.Common.V3Api.Payloads;

namespace CalmeMex.Model.Common.Models
{
    public class PartySettingsSinceResponseModel : AbstractSinceResponseModel<PartySettingModel, int>
    {
        public PartySettingsSinceResponseModel()
        {
        }
        public PartySettingsSinceResponseModel(SinceRequestModel request)
            : base(request)
        {           
        }
    }
}
