/*
 * Searches third party API tasks within one subscription, by username or title prefix and optional
 * type and status ids. The start and end dates are strings, not DateTime values.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.Searching
{
    public class ThirdPartyApiTaskSearchRequestParameters : SearchRequestBaseParameters
    {
        public string StartOfUsername { get; set; }
        public string StartOfTitle { get; set; }
        public int? ThirdPartyApiTaskTypeId { get; set; }
        public int? ThirdPartyApiTaskStatusId { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public int ThirdPartyApiSubscriptionId { get; set; }
    }
}
