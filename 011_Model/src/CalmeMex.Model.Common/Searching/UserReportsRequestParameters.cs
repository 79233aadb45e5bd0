/*
 * Narrows a user reports search by an optional account, a username prefix and a report type.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.Searching
{
    public class UserReportsRequestParameters : SearchRequestBaseParameters
    {
        public int? AccountId { get; set; }
        public string StartOfUsername { get; set; }
        public int? ReportTypeId { get; set; }
    }
}
