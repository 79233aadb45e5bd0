/*
 * Specialises the since-response base with SystemUserModel as both type arguments; the request
 * constructor only forwards to the base.
 */
namespace CalmeMex.Model.Common.Models
{
    public class SystemUsersSinceResponseModel : AbstractSinceResponseModel<SystemUserModel, SystemUserModel>
    {
        public SystemUsersSinceResponseModel() { }

        public SystemUsersSinceResponseModel(SinceRequestModel request)
            : base(request)
        {

        }
    }
}
