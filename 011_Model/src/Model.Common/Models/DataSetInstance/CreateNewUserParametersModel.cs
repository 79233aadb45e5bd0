/*
 * Collects what is supplied to create a user: user name, names, salutation, email, organisation
 * and service ids, and an optional directory link, identifier, base DN, expiry, external ids,
 * display name and password strength, hash and salt.
 */
using System;

namespace CalmeMex.Model.Common.Models
{
    public class CreateNewUserParametersModel
    {
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Salutation { get; set; }
        public int OrganisationId { get; set; }
        public int ServiceId { get; set; }
        /// <summary>
        /// Nullable, so a user can be described with no account directory.
        /// </summary>
        public int? AccountDirectoryId { get; set; }
        public string EmailAddress { get; set; }
        public string Identifier { get; set; }
        public string BaseDn { get; set; }
        public DateTime? AccountExpires { get; set; }
        public string ExternalIdentifier { get; set; }
        public string ExternalGuid { get; set; }
        public string DisplayName { get; set; }
        public int? PasswordStrength { get; set; }
        public string PasswordHash { get; set; }
        public string UserSecureAuthenticationSalt { get; set; }
    }
}
