/*
 * Since-response for party roles; it fixes the generic base to PartyRoleModel with int and
 * forwards any request to the base constructor.
 */
namespace CalmeMex.Model.Common.Models
{
    public class PartyRolesSinceResponseModel : AbstractSinceResponseModel<PartyRoleModel, int>
    {
        public PartyRolesSinceResponseModel() { }
        public PartyRolesSinceResponseModel(SinceRequestModel request)
            :base(request)
        {
            
        }
    }
}
