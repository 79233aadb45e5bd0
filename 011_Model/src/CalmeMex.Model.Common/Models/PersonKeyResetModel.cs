/*
 * Carries a party id and a secure authentication id for a key reset.
 */
using CalmeMex.Crypto.Models;

namespace CalmeMex.Model.Common.Models
{
    public class PersonKeyResetModel
    {
        public int PartyId { get; set; }
        public int UserSecureAuthenticationId { get; set; }
    }
}
