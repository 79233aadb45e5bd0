/*
 * Adds a username-prefix filter to the base search request.
 */
namespace CalmeMex.Model.Common.Searching
{
    public class SystemUserSearchRequestParameters : SearchRequestParameters
    {
        public string StartOfUsername { get; set; }
    }
}
