/*
 * One region of a third party API declaration, with its URL, name and description.
 * ThirdPartyApiSubscriptionId is nullable, so a region need not belong to a subscription.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.Models
{
    public class ThirdPartyApiDeclarationRegionModel 
    {
        public int ThirdPartyApiDeclarationRegionId { get; set; }
        public int ThirdPartyApiDeclarationId { get; set; }
        public int? ThirdPartyApiSubscriptionId { get; set; }
        public string URL { get; set; }
        public string Name { get; set; } 
        public string Description { get; set; } 
    }
}
