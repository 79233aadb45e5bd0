namespace CalmeMex.Model.Common.V3Api.Payloads
{
    /// <summary>
    /// The Entra directory sync's metadata from /api/v3/CloudDirectory/R_EdsMetadata (the Entra twin of AdcMetadataResponsePayload)
    /// </summary>
    public class EdsMetadataResponsePayload
    {
        public int CloudDirectoryId { get; set; }
        public bool UploadUserAttributeChanges { get; set; }
        public string EncryptedAccountPrivateKeyPem { get; set; }
        public string QueryFilter { get; set; }
        public string WhiteLabelUrl { get; set; }
    }
}
