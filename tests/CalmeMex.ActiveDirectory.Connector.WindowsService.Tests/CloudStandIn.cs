using Newtonsoft.Json.Linq;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Tests
{
    /// <summary>
    /// The cloud stand-in (stubs/CloudStandIn) on a free port, with no data
    /// </summary>
    public sealed class CloudStandIn : global::CloudStandIn.CloudApi
    {
        /// <summary>The metadata R_AdcMetadata answers with</summary>
        public JObject Metadata
        {
            get => AdcMetadata;
            set => AdcMetadata = value;
        }
    }
}
