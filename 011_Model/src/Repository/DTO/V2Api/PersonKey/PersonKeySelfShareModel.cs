/*
 * Links a user secure authentication, a party and a data set instance by their ids.
 */
namespace CalmeMex.Model.Common.V2Api.PersonKey
{
    public class PersonKeySelfShareModel
    {
        public int UserSecureAuthenticationId { get; set; }
        public int PartyId { get; set; }
        public int DataSetInstanceId { get; set; }
    }
}
