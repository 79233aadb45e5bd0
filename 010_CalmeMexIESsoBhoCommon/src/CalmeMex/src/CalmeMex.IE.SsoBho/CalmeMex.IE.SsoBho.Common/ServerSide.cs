using System;

namespace CalmeMex.IE.SsoBho.Common
{
    /// <summary>
    /// The background process's end of the pipe <see cref="Definitions.PipeName"/>: the methods the plug-in invokes, each under its
    /// member's name, and the notices of <see cref="IServerSide"/>, sent through <see cref="Notify"/>.
    /// </summary>
    public abstract class ServerSide : IServerSide
    {
        public abstract object Log(LogArgument argument);

        public abstract BackgroundStateArgument BackgroundState(object argument);

        /// <returns>The next URL queued to be opened in a tab, or null</returns>
        public abstract UrlToOpenArgument GetUrlToOpen(object argument);

        /// <summary>Queues a URL to be opened in a tab</summary>
        public abstract object SetUrlToOpen(UrlToOpenArgument argument);

        public abstract bool IsUrlBlacklisted(string url);

        /// <returns>The web app's domains, comma-separated</returns>
        public abstract string GetPermittedBHODomains(string argument);

        public abstract Uri GetLocalActiveDirectoryConnectorUri(object argument);

        public abstract object BookmarkToExecute(BookmarkToExecuteArgument argument);

        /// <summary>A message from a page (through its plug-in) to the background; returns the answer for the page</summary>
        public abstract HandleMessageArgument HandleMessage(HandleMessageArgument argument);

        /// <summary>Sends the notice <paramref name="noticeName"/> to every plug-in</summary>
        public abstract void Notify(string noticeName, object argument);

        public void BookmarksUnlocked(BookmarksUnlockedArgument argument) => Notify(nameof(BookmarksUnlocked), argument);

        public void RefreshBookmarks(RefreshBookmarksArgument argument) => Notify(nameof(RefreshBookmarks), argument);

        public void LoggedIn(LoggedInArgument argument) => Notify(nameof(LoggedIn), argument);

        public void LoggedOut(LoggedOutArgument argument) => Notify(nameof(LoggedOut), argument);

        public void OpenUrlInTab(OpenUrlInTabArgument argument) => Notify(nameof(OpenUrlInTab), argument);

        public void UrlToOpen(UrlToOpenArgument argument) => Notify(nameof(UrlToOpen), argument);
    }
}
