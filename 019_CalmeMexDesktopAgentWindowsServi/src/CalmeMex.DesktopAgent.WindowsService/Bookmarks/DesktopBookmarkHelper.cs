/*
 * Holds a single private logger shared by the static helper class, which has no other members.
 */
namespace CalmeMex.DesktopAgent.WindowsService.Bookmarks
{
    using System.Windows.Forms;

    using CalmeMex.Model.Common.Bookmarks;
    using CalmeMex.Logging;

    public static class DesktopBookmarkHelper
    {
        private static readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();
    }
}
