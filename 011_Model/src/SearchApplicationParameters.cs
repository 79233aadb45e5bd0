/*
 * Search parameters that add username, application, target user and date range filters, with the
 * dates kept as strings.
 */
namespace CalmeMex.Model.Common.Searching
{
    public class SearchApplicationParameters : SearchRequestParameters
    {
        public string StartOfUsername { get; set; }
        public string ApplicationName { get; set; }
        public string StartOfTargetUser { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }
}
