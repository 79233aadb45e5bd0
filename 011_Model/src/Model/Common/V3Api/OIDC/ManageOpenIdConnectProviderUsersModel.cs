using System.Collections.Generic;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V3Api.OIDC
{
    /// <summary>
    /// Gathers OpenID Connect provider users to add, update and remove for one provider id, each as
    /// a separate list.
    /// </summary>
    public class ManageOpenIdConnectProviderUsersModel

    {
        /// <summary>
        /// Starts all three lists empty rather than null, so callers can append or read Count
        /// without a null check; the public setters can still replace them.
        /// </summary>
        public ManageOpenIdConnectProviderUsersModel()
        {
            UsersToAdd = new List<OpenIdConnectProviderUserModel>();
            UsersToUpdate = new List<OpenIdConnectProviderUserModel>();
            UsersToRemove = new List<OpenIdConnectProviderUserModel>();
        }
        public List<OpenIdConnectProviderUserModel> UsersToAdd { get; set; }

        public List<OpenIdConnectProviderUserModel> UsersToUpdate { get; set; }

        public List<OpenIdConnectProviderUserModel> UsersToRemove { get; set; }

        public int OpenIdConnectProviderId { get; set; }
    }
}
