using System.Linq;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.BookmarksList
{
    /// <summary>
    /// The data sets the list tells apart (the IDs 007's old list read from its data set instance groups)
    /// </summary>
    internal static class DataSetId
    {
        public const int UserSamlApp = 95;
        public const int PersonKey = 96;
        public const int WorkgroupKey = 97;
        public const int OrganisationUnitKey = 98;
        public const int WebBookmark = 99;
        public const int DesktopBookmark = 100;
    }

    internal static class DataSetInstance3ModelExtensions
    {
        /// <summary>
        /// Whether the instance is a user's SAML app for the service provider (its element 93 holds the provider's ID, as in 007's list)
        /// </summary>
        public static bool IsSamlAndForServiceProvider(this DataSetInstance3Model dataSetInstance, int serviceProviderId)
        {
            return dataSetInstance.DataSetId == DataSetId.UserSamlApp
                && dataSetInstance.DataElementInstances.Any(o => o.DataElementId == 93 && o.Value == serviceProviderId.ToString());
        }
    }
}
