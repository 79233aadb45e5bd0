using System.Collections.Generic;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V3Api.OIDC
{
    /// <summary>
    /// Gathers OpenID Connect provider groups to add and to remove for one provider id.
    /// </summary>
    public class ManageOpenIdConnectProviderGroupsModel
    {
        /// <summary>
        /// Starts both lists empty rather than null, so callers can add at once; the setters can
        /// still replace them.
        /// </summary>
        public ManageOpenIdConnectProviderGroupsModel()
        {
            GroupsToAdd = new List<OpenIdConnectProviderGroupModel>();
            GroupsToRemove = new List<OpenIdConnectProviderGroupModel>();
        }
        public List<OpenIdConnectProviderGroupModel> GroupsToAdd { get; set; }

        public List<OpenIdConnectProviderGroupModel> GroupsToRemove { get; set; }

        public int OpenIdConnectProviderId { get; set; }
    }
}
