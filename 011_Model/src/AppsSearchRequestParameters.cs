/*
 * Adds a title first-character filter to the inherited search request parameters.
 */
namespace CalmeMex.Model.Common.Searching
{
    using Model.Common.ModelBaseClasses;

    public class AppsSearchRequestParameters : SearchRequestParameters
    {   
        public string FirstCharacterOfTitle { get; set; }        
    }
}
