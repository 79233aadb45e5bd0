namespace CalmeMex.Model.Common.V2Api
{
    /// <inheritdoc />
    /// <summary>
    /// Common request parameters to be sent with any call to the API server controller.
    /// </summary>
    public class DeviceRequestParametersV3<T> : V3Api.DeviceRequestParametersV3
    {
        #region Properties

        public T Payload { get; set; }

        #endregion
    }
}
