/*
 * Describes a third party API declaration: its name, code, description, published flag, regions
 * and an optional subscription. Neither the region list nor the subscription is created by the
 * class.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class ThirdPartyApiDeclarationModel
    { 
        public int ThirdPartyApiDeclarationId { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public List<ThirdPartyApiDeclarationRegionModel> ThirdPartyApiDeclarationRegions { get; set; }
        public ThirdPartyApiSubscriptionModel ThirdPartyApiSubscription { get; set; }
        public bool Published { get; set; }
    }
}
