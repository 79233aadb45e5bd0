/*
 * Search response carrying app models as its result. The parameter constructor forwards the search
 * parameters to the base wrapper, and the list starts null.
 */
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Searching;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Searching
{
    public class SearchApplicationResponse : SearchResponseWrapper
    {
        public SearchApplicationResponse(SearchApplicationParameters parameters) : base(parameters)
        {
        }

        public SearchApplicationResponse() : base()
        {
        }

        public List<AppModel> Result { get; set; }
    }
}
