/*
 * Holds a single decimal figure: average bookmarks per account.
 */
namespace CalmeMex.Model.Common.Models
{
    public class EngagementReportModel
    {
        public decimal AverageNumberOfBookmarksPerAccount { get; set; }
    }
}
