using System;
using PasswordStrength = CalmeMex.Crypto.Models.PasswordStrength;

namespace CalmeMex.Model.Common.Models {
	public class AdminDashboardModel {
		public AdminDashboardModel() {
			PasswordStrength = new PasswordStrengthModel();
		}

		/// <summary>
		/// Email address of logged in user
		/// </summary>
		public string CurrentUserEmail { get; set; }

		/// <summary>
		/// Business name of logged in user
		/// </summary>
		public string BusinessName { get; set; }

		/// <summary>
		/// Manager email address of logged in user
		/// </summary>
		public string ManagerEmail { get; set; }

		public int UserId { get; set; }

		public int NumberOfUsers { get; set; }

		public int? MaximumNumberOfUsers { get; set; }

		public int? MaximumNumberofPasswords { get; set; }

		public int NumberOfPasswords { get; set; }

		public PasswordStrengthModel PasswordStrength { get; set; }

		public DateTime SignUpDate { get; set; }
	}
}
