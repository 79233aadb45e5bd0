/*
 * Adds one text filter, StartOfTitle, to the inherited search request fields.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.Models
{
    public class ApplicationSearchParameters : SearchRequestBaseParameters
    {
        public string StartOfTitle { get; set; }
    }
}
