/*
 * Adds data set instance filters to the base search: a first title character, a disabled flag and
 * optional domain and template ids.
 */
namespace CalmeMex.Model.Common.Searching
{
    public class DataSetInstanceSearchRequestParameters : SearchRequestParameters
    {
        public string FirstCharacterOfTitle { get; set; }

        public bool Disabled { get; set; }

        public int? DomainId { get; set; }

        public int? DataSetInstanceTemplateId { get; set; }

    }
}
