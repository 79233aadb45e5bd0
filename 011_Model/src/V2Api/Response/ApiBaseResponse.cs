namespace CalmeMex.Model.Common.V2Api
{
    using System;

    /// <summary>
    /// Service Response (GEN)
    /// </summary>
    public class ApiBaseResponse<T> : ApiBaseResponse
    {
        #region Properties

        /// <summary>
        /// The main response data that was requested from the service.
        /// </summary>
        public T Payload { get; set; }
        #endregion

        public ApiBaseResponse() : base()
        {
        }

        public ApiBaseResponse(bool defaultToSuccess) : base(defaultToSuccess)
        {
        }

        public ApiBaseResponse(Exception ex) : base(ex)
        {
        }
    }
}
