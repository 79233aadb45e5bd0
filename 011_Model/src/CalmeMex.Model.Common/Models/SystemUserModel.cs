/*
 * Carries a system user's identity, status, validity dates, party, directory and account links,
 * and key material fields, including an encrypted private RSA key and the organisation's public
 * RSA key.
 */
using System;
using CalmeMex.Crypto.Models;

namespace CalmeMex.Model.Common.Models
{
    public class SystemUserModel
    {
        public int SystemUserId { get; set; }
        public string Username { get; set; }
        /// <summary>
        /// Active and EMailAuthorised are nullable, so either may be unset rather than false.
        /// </summary>
        public bool? Active { get; set; }
        public bool? EMailAuthorised { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime CreatedOn { get; set; }
        public int SystemUserStatusId { get; set; }

        public string Identifier { get; set; }
        public int PartyId { get; set; }
        /// <summary>
        /// Nullable, so a user may have no directory id.
        /// </summary>
        public int? AccountDirectoryId { get; set; }

        public int AccountId { get; set; }

        public string PartySalt { get; set; }

        public string AccountName { get; set; }

        public int EncryptionVersion { get; set; }
        public int UserSecureAuthenticationId { get; set; }

        /// <summary>
        /// Encrypted_private_rsa_key
        /// </summary>
        public string EncryptedRsaPrivateKey { get; set; }

        public int OrganisationPartyId { get; set; }
        public string OrganisationPublicRsaKey { get; set; }
    }
}
