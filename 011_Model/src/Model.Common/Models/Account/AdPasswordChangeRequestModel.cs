/*
 * Carries a username with its current and new password.
 */
namespace CalmeMex.Model.Common.Models
{
	public class AdPasswordChangeRequestModel
	{
		public string Username { get; set; }
		public string CurrentPassword { get; set; }
		public string NewPassword { get; set; }
	}
}
