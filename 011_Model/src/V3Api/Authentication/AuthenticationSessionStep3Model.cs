/*
 * Records the outcome of one authentication session step and links it to the session and the
 * user's secure authentication record. IsSuccessful is nullable, so a step can carry no result.
 */
namespace CalmeMex.Model.Common.V3Api.Authentication
{
    public class AuthenticationSessionStep3Model
    {
        public int AuthenticationSessionStepId { get; set; }
        public bool? IsSuccessful { get; set; }
        public string Metadata { get; set; }
        public int UserSecureAuthenticationId { get; set; }
        public int UserAuthenticationSessionId { get; set; }
    }
}
