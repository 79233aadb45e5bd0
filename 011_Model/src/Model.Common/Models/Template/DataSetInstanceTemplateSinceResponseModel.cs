/*
 * Specialises the since-response base for data set instance template items with int as the second
 * type argument; the request constructor only forwards to the base.
 */
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;

namespace CalmeMex.Model.Common.Models
{
    public class DataSetTemplatesSinceResponseModel : AbstractSinceResponseModel<DataSetInstanceTemplateModel, int>
    {
        public DataSetTemplatesSinceResponseModel() { }

        public DataSetTemplatesSinceResponseModel(SinceRequestModel request)
            : base(request)
        {

        }
    }
}
