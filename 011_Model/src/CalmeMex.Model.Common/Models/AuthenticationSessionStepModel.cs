/*
 * Records one step of an authentication session; Success is nullable, so a step can exist with no
 * recorded outcome.
 */
namespace CalmeMex.Model.Common.Models
{
    public class AuthenticationSessionStepModel
    {
        public int UserSecureAuthenticationId { get; set; }
        public int UserAuthenticationSessionId { get; set; }
        public bool? Success { get; set; }
        public int SessionStepId { get; set; }
        public string Metadata { get; set; }
    }
}
