/*
 * Adds a username prefix, an exact username and a status id to the shared paging, ordering and
 * filter search parameters.
 */
namespace CalmeMex.Model.Common.V2Api
{
    #region Using Directives

    using Models;

    #endregion

    public class SystemUserSearchRequestParametersV2 : SearchRequestBaseParameters
    {
        #region Properties

        public string StartOfUsername { get; set; }

        public string Username { get; set; }

        public int SystemUserStatusId { get; set; }

        #endregion
    }
}
