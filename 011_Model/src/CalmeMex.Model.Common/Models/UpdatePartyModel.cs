/*
 * Carries new values for a party: RSA key pair, encryption version, salts, names, password hash,
 * salutation and status.
 */
using CalmeMex.Crypto.Models;

namespace CalmeMex.Model.Common.Models
{
    public class UpdatePartyModel
    {
        public int PartyId { get; set; }
        public string PublicRsaKey { get; set; }
        public string PrivateRsaKey { get; set; }
        public int EncryptionVersion { get; set; }
        /// <summary>
        /// PartySalt and Salt are two separate fields here; the model does not link or copy one
        /// into the other.
        /// </summary>
        public string PartySalt { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }

        public string PasswordHash { get; set; }
        public string Name { get; set; }

        public string Salutation { get; set; }
        public int SystemUserStatusId { get; set; }

        public string Salt { get; set; }
    }
}
