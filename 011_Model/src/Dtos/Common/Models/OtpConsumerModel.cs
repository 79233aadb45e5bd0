/*
 * Pairs a hash with a user secure authentication record id.
 */
namespace CalmeMex.Model.Common.Models
{
    public class OtpConsumerModel
    {
        public string Hash { get; set; }
	    public int UserSecureAuthenticationId { get; set; }
    }
}
