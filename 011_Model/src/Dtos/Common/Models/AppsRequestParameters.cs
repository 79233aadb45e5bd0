/*
 * Base request parameters extended with an account id and a party id.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.Models
{
    public class AppsRequestParameters : RequestMessageBaseParameters
    {
        public int AccountId { get; set; }
        public int PartyId { get; set; }
    }
}
