namespace CalmeMex.Model.Common.V3Api
{
    /// <summary>
    /// Available device API call paramters.
    /// </summary>
    public class DeviceRequestParametersV3 : RequestMessageBaseParametersV3
    {
        /// <summary>
        /// API key for the CalmeMex account (different to the plugin,mobile and API service keys).
        /// </summary>
        public string AccountApiKey { get; set; }

        /// <summary>
        /// Unique identifier for this device.
        /// </summary>
        public string AccountIdentifier { get; set; }

        /// <summary>
        /// The device's service identifier.
        /// </summary>
        public int ServiceId { get; set; }

        /// <summary>
        /// Determines whether or not the parameter set provided is valid/suports a device call.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsValidDeviceCall
        {
            get
            {
                return !string.IsNullOrWhiteSpace(this.AccountIdentifier);
            }
        }
    }
}
