namespace CalmeMex.Model.Common.Models
{
    /// <summary>
    /// Specialises the since-response base for DataSetInstance3Model items with int as the second
    /// type argument; the request constructor only forwards to the base.
    /// </summary>
    public class DataSetInstancesSinceResponseModel : AbstractSinceResponseModel<DataSetInstance3Model, int>
    {
        public DataSetInstancesSinceResponseModel() { }

        public DataSetInstancesSinceResponseModel(SinceRequestModel request)
            : base(request)
        {

        }
    }
}
