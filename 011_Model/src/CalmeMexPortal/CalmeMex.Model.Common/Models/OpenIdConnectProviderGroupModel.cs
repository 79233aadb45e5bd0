/*
 * Names a group owned by a party, optionally tied to one OIDC provider.
 */
namespace CalmeMex.Model.Common.Models
{
    public class OpenIdConnectProviderGroupModel
    {
        public int OpenIdConnectProviderGroupId { get; set; }
        public int PartyId { get; set; }

        public int? OpenIdConnectProviderId { get; set; }

        public string Name { get; set; }
    }
}
