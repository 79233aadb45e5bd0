using CalmeMex.Model.Common.ModelBaseClasses;

namespace CalmeMex.Model.Common
{
    /// <summary>
    /// The base of a service response: how the call went
    /// </summary>
    public class ResponseWrapperBaseModel
    {
        public ResponseWrapperBaseModel()
        {
        }

        public ResponseWrapperBaseModel(RequestParameterBaseModel request)
        {
        }

        public ServiceCallStatus Status { get; set; }
    }
}
