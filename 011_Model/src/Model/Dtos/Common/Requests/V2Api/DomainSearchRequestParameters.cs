/*
 * Domain search parameters that add a title first-character filter and a name filter.
 */
namespace CalmeMex.Model.Common.V2Api
{
    using CalmeMex.Model.Common.Models;

    public class DomainSearchRequestParameters : SearchRequestBaseParameters
    {
        public string FirstCharacterOfTitle { get; set; }
        public string Name { get; set; }
    }
}
