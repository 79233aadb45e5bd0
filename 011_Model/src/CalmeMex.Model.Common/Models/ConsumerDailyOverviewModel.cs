using System;

namespace CalmeMex.Model.Common.Models {
	/// <summary>
	/// Model for each line in the CalmeMex Consumer Daily Overview Excel report.
	/// </summary>
	public class ConsumerDailyOverviewModel {
		/// <summary>
		/// Date on which data being inspected.
		/// </summary>
		public DateTime? Date { get; set; }
		/// <summary>
		/// AccountId attached to individual's password.
		/// </summary>
		public int AccountId { get; set; }
		/// <summary>
		/// Individual user's name.
		/// </summary>
		public string OwnerName { get; set; }
		/// <summary>
		/// Individual user's email.
		/// </summary>
		public string OwnerEMail { get; set; }
		/// <summary>
		/// Individual user's account status.
		/// </summary>
		public string AccountStatus { get; set; }
		/// <summary>
		/// Date and time individual's account was created.
		/// </summary>
		public DateTime CreatedOn { get; set; }
		/// <summary>
		/// Company referral account user signed up from.
		/// </summary>
		public string SignedFromReferral { get; set; }

		/// <summary>
		/// Number of referrals an individual has issued.
		/// </summary>
		public int ReferralsIssued { get; set; }
		/// <summary>
		/// Number of referrals an individual has accepted.
		/// </summary>
		public int ReferralsAccepted { get; set; }

		/// <summary>
		/// Monetary value of reward an individual has received for referrals.
		/// </summary>
		public int? ReferralCampaignBonus { get; set; }

		/// <summary>
		/// Browser used by individual.
		/// </summary>
		public string Browser { get; set; }

		/// <summary>
		/// Number of bookmarks individual has added to account (which may have been deleted).
		/// </summary>
		public int BookmarksAdded { get; set; }
		/// <summary>
		/// Number of bookmarks individual has deleted from account.
		/// </summary>
		public int BookmarksDeleted { get; set; }

		/// <summary>
		/// The date and time of the last login attempt by this individual.
		/// </summary>
		public DateTime? LatestLogInAttempt { get; set; }
		/// <summary>
		/// The outcome of the last login attempty by this individual.
		/// </summary>
		public string AttemptStatus { get; set; }
	}
}
