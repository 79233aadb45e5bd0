/*
 * Flattens a person into one object: party identity and type, RSA key pair, salt and encryption
 * version, contact mechanisms and account roles, names and email, system user and account ids,
 * external directory identifiers, end date, and password strength, hash and secure-auth salt.
 */
using System;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class Person3Model
    {
        public int PartyId { get; set; }
        /// <summary>
        /// Null when the person has no account directory link.
        /// </summary>
        public int? AccountDirectoryId { get; set; }
        public string Username { get; set; }
        public string PrivateRsaKey { get; set; }
        public string PublicRsaKey { get; set; }
        public DateTime? CreatedOn { get; set; }
        public int PartyTypeId { get; set; }
        public int EncryptionVersion { get; set; }
        public string Salt { get; set; }

        /// <summary>
        /// Neither list is created here, so both are null until assigned.
        /// </summary>
        public List<ContactMechanismModel> ContactMechanisms { get; set; }
        public List<PartyAccountRoleModel> PartyAccountRoles { get; set; }

        public string PrimaryEmailAddress { get; set; }
        public bool EMailAuthorised { get; set; }
        public string Forename { get; set; }
        public string Surname { get; set; }
        public string Salutation { get; set; }
        public bool Active { get; set; }

        public int SystemUserId { get; set; }
        public int SystemUserStatusId { get; set; }
        public int AccountId { get; set; }

        public string DirectoryDomain { get; set; }
        public string ExternalIdentifier { get; set; }
        public string ExternalGUID { get; set; }
        public string SystemUserIdentifier { get; set; }
        /// <summary>
        /// Not nullable, so an unset value reads as DateTime.MinValue, not null.
        /// </summary>
        public DateTime EndDate { get; set; } 

        // this is only true on the first login 
        // (when the temporary password has been set)
        public bool PassphraseSet { get; set; }

        public int OldUserId { get; set; }

        public int PasswordStrength { get; set; }
        public string PasswordHash { get; set; }
        public string UserSecureAuthenticationSalt { get; set; }
    }
}
