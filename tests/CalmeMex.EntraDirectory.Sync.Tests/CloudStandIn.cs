namespace CalmeMex.EntraDirectory.Sync.Tests
{
    /// <summary>
    /// The cloud stand-in (stubs/CloudStandIn) on a free port, with no data, and the routes the service calls
    /// </summary>
    public sealed class CloudStandIn : global::CloudStandIn.CloudApi
    {
        public const string Metadata = "/api/v3/CloudDirectory/R_EdsMetadata";
        public new const string Start = "/api/v3/CloudDirectory/FullSyncStart";
        public const string Upload = "/api/v3/CloudDirectory/CUD_CloudUsers";
        public const string End = "/api/v3/CloudDirectory/FullSyncEnd";
    }
}
