/*
 * Builds a search response for user audit queries by copying the account, party and paging values
 * from the request parameters, and carries the matching audit entries.
 */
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
            // A null AccountId on the request is stored as 0.
            AccountId = parameters.AccountId ?? 0;
            PartyId = parameters.PartyId;
            StartIndex = parameters.StartIndex;
            EndIndex = parameters.EndIndex;

        }

        public List<AuditEntryModel> Audits { get; set; }

        public UserAuditSearchResponseWrapper() :base()
        {

        }
    }
}
