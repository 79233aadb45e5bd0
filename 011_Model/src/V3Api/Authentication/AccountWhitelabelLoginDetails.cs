/*
 * Holds the login details for an account. These are the Active Directory agent endpoints and SAML
 * identity providers it can use, a display title, and flags that turn on optional login features.
 * AccountId is nullable, so the details can exist without an account id.
 */
using System.Collections.Generic;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V3Api.Authentication
{
    public class AccountWhitelabelLoginDetails
    {
        public List<ActiveDirectoryAgentEndpointModel> ActiveDirectoryAgents { get; set; }
        public List<SamlAccountIdentityProviderModel> SamlAccountIdentityProviders { get; set; }
        public int? AccountId { get; set; }
        public bool ShowADPasswordResetLink { get; set; }
        public string WhitelabelDisplayTitle { get; set; }
        public bool HasCustomVaultTargetUrl { get; set; }
        public bool HasSelfServiceSecondFactor { get; set; }
    }
}
