/*
 * Search response wrapper for system user searches that adds no members, only constructors that
 * forward to the base wrapper.
 */
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Searching;

namespace CalmeMex.Model.Common.Searching
{
    public class SystemUserSearchResponseWrapper : SearchResponseWrapper
    {
        public SystemUserSearchResponseWrapper(SystemUserSearchRequestParameters parameters) : base(parameters)
        {
        }

        public SystemUserSearchResponseWrapper() : base()
        {
        }
    }
}
