/*
 * Assigns a password policy to one party, which is also given by username, under its own row id.
 */
namespace CalmeMex.Model.Common.Models
{
    public class PartyPasswordPolicyModel
    {
        public int PartyPasswordPolicyId { get; set; }
        public int PartyId { get; set; }
        public int PasswordPolicyId { get; set; }
        public string Username { get; set; }
    }
}
