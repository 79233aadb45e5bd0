/*
 * Filters notifications by a date and time window given as separate strings, a domain rule type
 * and an application name, or asks for all entries.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.Searching
{
    public class NotificationsSearchParameters : SearchRequestBaseParameters
    {
        public bool FetchAllEntries { get; set; }
        public string StartDate { get; set; }
        public string StartTime { get; set; }
        public string EndDate { get; set; }
        public string EndTime { get; set; }
        public int DomainRuleTypeId { get; set; }
        public string ApplicationName { get; set; }
    }
}
