/*
 * Gathers a system user's identity: names and ids across organisation, account, party and
 * directory, an RSA key pair and encryption version, hub and agent addresses, assigned accounts,
 * services, role type ids, plugin version and main secure authentication.
 */
using System.Collections.Generic;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Models.Account;

namespace CalmeMex.Model.Common.V3Api.SystemUser
{
    public class SystemUserIdentityModel
    {
        public string Username { get; set; }
        public int OrganisationId { get; set; }
        public int AccountId { get; set; }
        public string PartySalt { get; set; }
        public int PartyId { get; set; }
        public int SystemUserId { get; set; }
        public int? AccountDirectoryId { get; set; }
        public string Forename { get; set; }
        public string Surname { get; set; }
        public string Salutation { get; set; }
        public string PublicRsaKey { get; set; }
        public string PrivateRsaKey { get; set; }
        public int EncryptionVersion { get; set; }
        public string HubUrl { get; set; }
        public string AccountDirectoryAgentHostnameIp { get; set; }
        public List<UserAccountModel> AssignedAccounts { get; set; }
        /// <summary>
        /// Services and AccountRoleTypeIds are plain int lists and are not initialised here, so
        /// either may be null.
        /// </summary>
        public List<int> Services { get; set; }
        public List<int> AccountRoleTypeIds { get; set; }
        public string CurrentPluginVersion { get; set; }
        public UserSecureAuthenticationModel MainUserSecureAuthentication { get; set; }
    }
}
