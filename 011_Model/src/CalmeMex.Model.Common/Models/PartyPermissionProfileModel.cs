/*
 * Pairs a party with an account permission profile as one record.
 */
namespace CalmeMex.Model.Common.Models {
	public class PartyPermissionProfileModel {
		public PartyModel Party { get; set; }
		public AccountPermissionProfileModel PermissionProfile { get; set; }
	}
}
