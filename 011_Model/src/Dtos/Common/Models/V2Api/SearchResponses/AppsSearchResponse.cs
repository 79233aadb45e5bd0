/*
 * Search results response that adds a list of app models.
 */
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Searching
{
    public class AppsSearchResponse : SearchResultsResponse
    {
        public List<AppModel> Apps { get; set; }
    }
}
