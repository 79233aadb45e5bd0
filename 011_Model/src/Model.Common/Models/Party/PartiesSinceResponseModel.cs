/*
 * Specialises the since-response base for a nested party type that extends PartyModel with
 * encryption version and party type id; the request constructor only forwards to the base.
 */
namespace CalmeMex.Model.Common.Models
{
    public class PartiesSinceResponseModel : AbstractSinceResponseModel<PartiesSinceResponseModel.AnyPartyModel, int>
    {
        public PartiesSinceResponseModel()
        {
            
        }

        public PartiesSinceResponseModel(SinceRequestModel request) : base(request)
        {
         
        } 

        public class AnyPartyModel : PartyModel
        {
            public int EncryptionVersion { get; set; }
            public int PartyTypeId { get; set; }
        }
    }
}
