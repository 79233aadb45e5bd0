using CalmeMex.Model.Common.Models;
using Newtonsoft.Json;
using CalmeMex.Model.Common.Generation;

namespace CalmeMex.Model.Common.V3Api.SystemUser
{
    public class EntraRsaKeyPair
    {
        /// <summary>
        /// System user with which the key will be associated.
        /// </summary>
        public string SystemUserIdentifier { get; set; }
        /// <summary>
        /// The data set to which the key-pair will belong
        /// </summary>
        public int DataSetInstanceId { get; set; }
        /// <summary>
        /// Public key which will be available to all
        /// </summary>
        public string PublicKey { get; set; }

        /// <summary>
        /// The Private Key, should always be encrypted prior to storage or transmission
        /// </summary>
        public string PrivateKey { get; set; }
    }
}
