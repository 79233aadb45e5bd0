using CalmeMex.Model.Common.Models.Account;
using System;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    /// <summary>
    /// Class for User REST API
    /// </summary>
    public class CalmeMexUser
    {
        public CalmeMexUser()
        {
            AccountOptions = new AccountOptionsModel();
        }

        public string AgentHostnameIp { get; set; }

        public int DirectorySyncTypeId { get; set; }

        public int UserSecureAuthenticationId { get; set; }

        public int Id { get; set; }

        public int SystemUserId { get; set; }

        public string UserName { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string PasswordHash { get; set; }

        public string PhoneNumber { get; set; }

        public string Salt { get; set; }

        public bool IsGoogleAuthenticatorEnabled { get; set; }
        public string GoogleAuthenticatorKey { get; set; }
        public bool PersistentPluginLogin { get; set; }
        public string Email { get; set; }

        /// <summary>
        /// Whether the user's email has been confirmed
        /// </summary>
        public bool EmailConfirmed { get; set; }

        /// <summary>
        /// Whether the user's phone number has been confirmed
        /// </summary>
        public bool PhoneNumberConfirmed { get; set; }

        /// <summary>
        /// The Account ID the user belongs to
        /// </summary>
        public int AccountId { get; set; }
        public int? AccountDirectoryId { get; set; }

        /// <summary>
        /// The Account customer identifier the user belongs to
        /// </summary>
        public string AccountIdentifier { get; set; }


        /// <summary>
        /// The Party ID this user accounts to
        /// </summary>
        public int PartyId { get; set; }

        /// <summary>
        /// Whether the user is active or not
        /// </summary>
        public bool? IsActive { get; set; }
        public string RsaPublic { get; set; }

        /// <summary>
        /// Holds decrypted RSA Private key (used whilst authenticating using Data Set Instance Direct Login)
        /// </summary>
        public string RsaPrivate { get; set; }
        public string PartySalt { get; set; }
        public DateTime CreatedOn { get; set; }
        public int OrganisationId { get; set; }
        public int ServiceId { get; set; }
        public int MaxNumDataSetInstances { get; set; }

        public int SystemUserStatusId { get; set; }
        public string AccountName { get; set; }
        public List<string> Roles { get; set; }
        public List<UserAccountModel> AssignedAccounts { get; set; }
        public AccountOptionsModel AccountOptions { get; private set; }
        public string ReferralCampaignText { get; set; }
        public int EncryptionVersion { get; set; }
        
        /// <summary>
        /// Identifier used in the URL of CalmeMex IDP login
        /// </summary>
        public string Identifier { get; set; }
    }

}
