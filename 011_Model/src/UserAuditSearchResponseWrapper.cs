using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Models.Auditing;
using CalmeMex.Model.Common.Searching;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Searching
{
    public class UserAuditSearchResponseWrapper : SearchResponseWrapper
    {
        public UserAuditSearchResponseWrapper(UserAuditSearchRequestParameters parameters)
        {

        }

        public List<AuditEntryModel> Audits { get; set; }

        public UserAuditSearchResponseWrapper() :base()
        {

        }
    }
}
