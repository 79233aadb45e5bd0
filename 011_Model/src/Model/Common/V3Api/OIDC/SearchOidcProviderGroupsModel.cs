using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.V3Api.OIDC
{
    /// <summary>
    /// Adds an optional provider id and a StartOfTitle string to the inherited
    /// SearchRequestBaseParameters.
    /// </summary>
    public class SearchOpenIdConnectProviderGroupsModel : SearchRequestBaseParameters
    {
        public int? OpenIdConnectProviderId { get; set; }
        public string StartOfTitle { get; set; }
    }
}
