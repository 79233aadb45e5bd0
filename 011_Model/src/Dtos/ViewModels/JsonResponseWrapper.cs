/*
 * Response wrapper that adds a message string and a success flag derived from the base status.
 */
namespace CalmeMex.Model.Common
{
    using CalmeMex.Model.Common.ModelBaseClasses;


    public class JsonResponseWrapper : ResponseWrapperBaseModel
    {
        public JsonResponseWrapper(RequestParameterBaseModel request)
            : base(request)
        {
        }

        public JsonResponseWrapper()
        {
            
        }


        /// <summary>
        /// This value is recomputed on each read, so it follows any later change to Status.
        /// </summary>
        public bool Success => Status == ServiceCallStatus.Ok;

        public string Message { get; set; }
    }
}
