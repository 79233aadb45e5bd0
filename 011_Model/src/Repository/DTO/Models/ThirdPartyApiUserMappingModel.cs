/*
 * Maps a party to a third party API subscription. The user is identified by an optional int
 * identifier, an optional string identifier, or both.
 */
namespace CalmeMex.Model.Common.Models
{
    public class ThirdPartyApiUserMappingModel
    {

        public int ThirdPartyApiUserMappingId { get; set; }       
        public int PartyId { get; set; }
        public int ThirdPartyApiSubscriptionId { get; set; }
        public int? IntIdentifier { get; set; }
        public string StringIdentifier { get; set; }



    }
}
