/*
 * Flat per-account daily overview row covering the owner, status, referral counts, browser,
 * bookmark counts and the latest login attempt. It has no navigation properties.
 */
using System;

namespace CalmeMex.Model.DB
{
    public class v_ConsumerDailyOverview
    {
        /// <summary>
        /// Date and LatestLogInAttempt are nullable while CreatedOn is not, so readers must handle
        /// missing dates.
        /// </summary>
        public DateTime? Date { get; set; }
        public int AccountId { get; set; }
        public string OwnerName { get; set; }
        public string OwnerEMail { get; set; }
        public string AccountStatus { get; set; }
        public DateTime CreatedOn { get; set; }
        public string SignedFromReferral { get; set; }
        public int ReferralsIssued { get; set; }
        public int ReferralsAccepted { get; set; }
        /// <summary>
        /// Only the campaign bonus is a nullable count; the other counts are always integers.
        /// </summary>
        public int? ReferralCampaignBonus { get; set; }
        public string Browser { get; set; }
        public int BookmarksAdded { get; set; }
        public int BookmarksDeleted { get; set; }
        public DateTime? LatestLogInAttempt { get; set; }
        public string AttemptStatus { get; set; }
    }
}
