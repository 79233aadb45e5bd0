/*
 * Carries the encrypted person key, the bookmark key encrypted for the user and under the admin
 * RSA key, and the user's secure authentication id.
 */
namespace CalmeMex.Model.Common.V3Api
{
    public class PartyKeyCreationRequestPayload
    {
        public string UserEncryptedBookmarkKey { get; set; }
        public string EncryptedPersonKey { get; set; }
        public string AdminRsaEncryptedBookmarkKey { get; set; }
        public int UserSecureAuthenticationId { get; set; }
    }
}
