/*
 * Since-response for data set instance roles, built on the generic base with
 * DataSetInstanceRoleModel and int; the request constructor only forwards the request.
 */
namespace CalmeMex.Model.Common.Models
{
    public class DataSetInstanceRolesSinceResponseModel : AbstractSinceResponseModel<DataSetInstanceRoleModel, int>
    {
        public DataSetInstanceRolesSinceResponseModel() { }
        public DataSetInstanceRolesSinceResponseModel(SinceRequestModel request)
            : base(request){           
        }
    }
}
