using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.V3Api.OIDC
{
    /// <summary>
    /// Adds a provider id, non-nullable and so 0 when unset, and a StartOfUsername string to
    /// SearchRequestBaseParameters.
    /// </summary>
    public class SearchOpenIdConnectProviderUsersModel : SearchRequestBaseParameters
    {
       public int OpenIdConnectProviderId { get; set; }
       public string StartOfUsername { get; set; }
    }
}
