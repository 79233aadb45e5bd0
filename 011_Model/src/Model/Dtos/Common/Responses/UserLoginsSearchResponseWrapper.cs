/*
 * Search results response carrying user login details. One constructor passes system user search
 * parameters to the base, the other passes none, and the list starts null.
 */
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Searching
{
    public class UserLoginsSearchResponseWrapper : SearchResultsResponse
    {
        public UserLoginsSearchResponseWrapper(SystemUserSearchRequestParametersV2 parameters) : base(parameters)
        {
        }

        public UserLoginsSearchResponseWrapper() : base()
        {
        }

        public List<BusinessAccountUserDetails> UserLogins { get; set; }
    }
}
