/*
 * Base parameters for unified V3 calls, which sign with HMAC by default and record client type and
 * version, signing key and key type, client identifier and domain; session metadata can restore
 * the key and identifier.
 */
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.Security;
using Newtonsoft.Json;

namespace CalmeMex.Model.Common.V3Api
{
    public class UnifiedRequestMessageBaseParameters : RequestMessageBaseParameters
    {
        public UnifiedRequestMessageBaseParameters()
        {
            this.UseHMAC = true;
        }

        public CalmeMexClientType CalmeMexClientType { get; set; }
        public HmacSigningKeyType HmacSigningKeyType { get; set; }
        public string CalmeMexClientVersion { get; set; }
        public string HmacSigningKey { get; set; }
        public string ClientIdentifier { get; set; }
        public string CalmeMexDomain { get; set; }

        [JsonIgnore]
        public bool IsValidUnifiedCall
        {
            get
            {
                // Valid with a non-blank ClientIdentifier, or with a non-blank HmacSigningKey
                // while UseHMAC stays true; a blank identifier and a blank key together are never
                // valid.
                return !string.IsNullOrWhiteSpace(ClientIdentifier) ||
                    (!string.IsNullOrWhiteSpace(HmacSigningKey) && UseHMAC);
            }
        }

        public override void RecoverMessageBaseParameters(UserSessionMetadata sessionMetadata)
        {
            base.RecoverMessageBaseParameters(sessionMetadata);

            // Runs after the base recovery, so the key and client identifier are taken from the
            // session metadata in addition to whatever the base restores.
            HmacSigningKey = sessionMetadata.HmacSigningKey;
            ClientIdentifier = sessionMetadata.ClientIdentifier;
        }
    }
}
