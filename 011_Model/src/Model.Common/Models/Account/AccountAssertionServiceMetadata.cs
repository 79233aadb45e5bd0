using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class AccountAssertionServiceMetadata
    {
        // will be the non-decrypted value if transposed from view
        public string EncryptionRsaCertificate { get; set; }
        // will be the non-decrypted value if transposed from view
        public string EncryptionRsaPassword { get; set; }
        // will be the non-decrypted value if transposed from view
        public string SigningRsaPassword { get; set; }
        // will be the non-decrypted value if transposed from view
        public string SigningRsaCertificate { get; set; }

        // will be the decrypted value if transposed from view
        public string DecryptedEncryptionRsaCertificate { get; set; }
        // will be the decrypted value if transposed from view
        public string DecryptedEncryptionRsaPassword { get; set; }
        // will be the decrypted value if transposed from view
        public string DecryptedSigningRsaPassword { get; set; }
        // will be the decrypted value if transposed from view
        public string DecryptedSigningRsaCertificate { get; set; }
        // will be the decrypted value if transposed from view
        public byte[] DecryptedEncryptionRsaPublicKey { get; set; }

        public List<AccountApiAccessModel> AccountApiAccesses { get; set; }
        public SamlAccountIdentityProviderModel SamlAccountIdentityProvider { get; set; }
        
        public int AccountId { get; set; }

    }
}
