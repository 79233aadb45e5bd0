using CalmeMex.Model.Common.Models;
using Newtonsoft.Json;
using CalmeMex.Model.Common.Generation;

namespace CalmeMex.Model.Common.V3Api.SystemUser
{
    /// <summary>
    /// Container for the Encryption Key allocated to an EDS Person.
    /// </summary>
    public class EdsPersonEncryptionKey
    {
        /// <summary>
        /// System user with which the key will be associated.
        /// </summary>
        public string SystemUserIdentifier { get; set; }
        /// <summary>
        /// Encryption Key
        /// </summary>
        public string EncryptionKey { get; set; }
    }
}
