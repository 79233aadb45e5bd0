/*
 * One element of an access policy, linked through AccountAppAccessPolicyId. It optionally points
 * to an authentication configuration or a user authentication type.
 */
namespace CalmeMex.Model.Common.Models
{ 
	public class AccessPolicyElementModel
	{
		public int AccessPolicyElementId { get; set; }
		public int AccountAppAccessPolicyId { get; set; }
		public int AccessPolicyElementTypeId { get; set; }
		public int? AccountAuthenticationConfigurationID { get; set; }
		public int? UserAuthenticationTypeId { get; set; }
	}
}
