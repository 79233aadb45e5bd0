/*
 * Adds domain and data set instance template ids to the inherited user audit search parameters.
 */
using CalmeMex.Model.Common.Searching;

namespace CalmeMex.Model.Common.Searching
{
    public class AccountAppAuditSearchRequestParameters : UserAuditSearchRequestParameters
    {
        public int DomainId { get; set; }
        public int DataSetInstanceTemplateId { get; set; }
    }
}
