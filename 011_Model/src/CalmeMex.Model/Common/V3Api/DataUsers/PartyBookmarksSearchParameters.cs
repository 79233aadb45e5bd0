/*
 * Filters a party's data set instance search by title prefix, shared-only and disabled flags,
 * template, owning party and a maximum password strength.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.V3Api.DataSetSharing
{
    public class PartyDataSetInstancesSearchParameters : SearchRequestBaseParameters
    {
        public int PartyId { get; set; }
        public string StartOfTitle { get; set; }
        public bool SharedDataSetInstancesOnly { get; set; }
        public bool Disabled { get; set; }
        public int? DataSetInstanceTemplateId { get; set; }
        /// <summary>
        /// Not nullable, unlike the template and owning party ids, so an unset value is 0.
        /// </summary>
        public int MaximumPasswordStrength { get; set; }
        public int? OwningPartyId { get; set; }
    }
}
