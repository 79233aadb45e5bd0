/*
 * Describes changes to the users of a SAML service provider in an account: separate lists of users
 * added, updated and removed, none of them initialised here.
 */
using System.Collections.Generic;
using CalmeMex.Model.Common.Models.SAML;

namespace CalmeMex.Model.Common.Models
{
    public class WorkgroupManageUsers
    {
        public int AccountId { get; set; }
        public int PartyId { get; set; }
        public int SamlAccountServiceProviderId { get; set; }

        public List<SamlAppUserModel> UsersAdded { get; set; }
        public List<SamlAppUserModel> UsersUpdated { get; set; }
        public List<SamlAppUserModel> UsersRemoved { get; set; }
    }
}
