/*
 * Adds desktop launch settings to the shared bookmark contract: the app path, command-line
 * arguments, an OS launch switch and three delay values.
 */
namespace CalmeMex.Model.Common.Bookmarks
{
    public interface IDesktopBookmarkModel : IBookmarkModel
    {
        bool AllowOsLaunch { get; set; }
        string CommandLineArguments { get; set; }
        int LaunchDelay { get; set; }
        int PageDelay { get; set; }
        string PathToApp { get; set; }
        int WaitDelay { get; set; }
    }
}
