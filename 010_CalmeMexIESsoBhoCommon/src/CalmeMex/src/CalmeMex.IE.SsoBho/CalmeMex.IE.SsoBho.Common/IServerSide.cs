namespace CalmeMex.IE.SsoBho.Common
{
    /// <summary>
    /// The notices the background process sends to every plug-in over the pipe <see cref="Definitions.PipeName"/>;
    /// each is sent under its member's name.
    /// </summary>
    public interface IServerSide
    {
        void BookmarksUnlocked(BookmarksUnlockedArgument argument);

        void RefreshBookmarks(RefreshBookmarksArgument argument);

        void LoggedIn(LoggedInArgument argument);

        void LoggedOut(LoggedOutArgument argument);

        void OpenUrlInTab(OpenUrlInTabArgument argument);

        void UrlToOpen(UrlToOpenArgument argument);
    }
}
