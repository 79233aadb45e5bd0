/*
 * Carries agent settings: white label URL, agent and domain server addresses, query and base DN,
 * an encrypted account private key, directory id, the server time at response and whether
 * attribute changes should be uploaded.
 */
using System;

namespace CalmeMex.Model.Common.V3Api.Payloads
{
    public class AdcMetadataResponsePayload
    {
        public string WhiteLabelUrl { get; set; }
        public string AdcHostnameIp { get; set; }
        public string AdcQuery { get; set; }
        public string AdcBaseDn { get; set; }
        public string EncryptedAccountPrivateKeyPem { get; set; }
        public int AccountDirectoryId { get; set; }
        public string DomainServerHostnameIp { get; set; }
        public DateTime ServerTimeAtResponse { get; set; }
        public bool UploadUserAttributeChanges { get; set; }
    }
}
