/*
 * Describes one user to import: contact and naming details, directory location, enabled state,
 * optional password data, and identifiers of user groups.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class UserImportModel
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Identifier { get; set; }
        public string BaseDn { get; set; }
        public string UpnUsername { get; set; }
        public string Salutation { get; set; }
        public bool Enabled { get; set; }
        public int? PasswordStrength { get; set; }
        public string PasswordHash { get; set; }
        public string UserSecureAuthenticationSalt { get; set; }
        /// <summary>
        /// This list is not initialised here, so it is null until a caller assigns one.
        /// </summary>
        public List<string> UserGroupIdentifiers { get; set; }
        public bool ModifyOnly { get; set; }
    }
}
