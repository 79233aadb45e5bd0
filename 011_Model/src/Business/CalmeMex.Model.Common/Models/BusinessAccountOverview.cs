/*
 * Holds one summary row per business account: owner contact details, counts of users and bookmarks
 * added, deleted, live or shared, and the latest login attempt with its status. Statuses and the
 * employee figure are kept as text.
 */
using System;

namespace CalmeMex.Model.Common.Models
{
    public class BusinessAccountOverview
    {
        public int AccountId { get; set; }
        public string AccountName { get; set; }

        public string AccountStatus { get; set; }

        public string Employees { get; set; }

        public DateTime CreatedOn { get; set; }

        public int UsersAdded { get; set; }

        public int UsersDeleted { get; set; }

        public int UsersLive { get; set; }

        public string OwnerName { get; set; }

        public string OwnerEMail { get; set; }

        public string OwnerPhone { get; set; }

        public string Browser { get; set; }

        public int BookmarksAdded { get; set; }

        public int BookmarksDeleted { get; set; }

        public int BookmarksShared { get; set; }

        /// <summary>
        /// Nullable, unlike CreatedOn, so a row can have no attempt time.
        /// </summary>
        public DateTime? LatestLogInAttempt { get; set; }

        public string AttemptStatus { get; set; }

        public string Identifier { get; set; }
    }
}
