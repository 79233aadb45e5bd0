/*
 * Search results response that adds a list of domain models.
 */
using CalmeMex.Model.Common.Models;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.V2Api
{
    public class DomainSearchResponse : SearchResultsResponse
    {
        public List<DomainModel> Domains { get; set; }
    }
}
