using System;

namespace CalmeMex.Model.Common.Models
{
    /// <summary>
    /// Report line object for Business Account Reporting (NEW)
    /// </summary>
    public class BusinessAccountReportLineModel
    {
        /// <summary>
        /// Account ID
        /// </summary>
        public int AccountId { get; set; }
        /// <summary>
        /// Account Name (Business)
        /// </summary>
        public string AccountName { get; set; }
        /// <summary>
        /// Account Status
        /// </summary>
        public string AccountStatus { get; set; }
        /// <summary>
        /// Account Employee Size (Range)
        /// </summary>
        public string Employees { get; set; }
        /// <summary>
        /// Account Created On Date
        /// </summary>
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// Number of Users Added (In Date Band)
        /// </summary>
        public int UsersAdded { get; set; }
        /// <summary>
        /// Number of Users Deleted (In Date Band)
        /// </summary>
        public int UsersDeleted { get; set; }
        /// <summary>
        /// Number of Live Users
        /// </summary>
        public int UsersLive { get; set; }
        /// <summary>
        /// Account Owner Name
        /// </summary>
        public string OwnerName { get; set; }
        /// <summary>
        /// Account Owner EMail
        /// </summary>
        public string OwnerEMail { get; set; }
        /// <summary>
        /// Account Owner Phone
        /// </summary>
        public string OwnerPhone { get; set; }
        /// <summary>
        /// Browser used by the account owner
        /// </summary>
        public string Browser { get; set; }
        /// <summary>
        /// Number of Bookmarks Added (In Date Band)
        /// </summary>
        public int BookmarksAdded { get; set; }
        /// <summary>
        /// Number of Bookmarks Deleted (In Date Band)
        /// </summary>
        public int BookmarksDeleted { get; set; }
        /// <summary>
        /// Number of Bookmarks Shared (In Date Band)
        /// </summary>
        public int BookmarksShared { get; set; }
        /// <summary>
        /// Date of Latest Login Attempt
        /// </summary>
        public DateTime? LatestLogInAttempt { get; set; }
        /// <summary>
        /// Outcome of Latest Login Attempt
        /// </summary>
        public string AttemptStatus { get; set; }
    }
}
