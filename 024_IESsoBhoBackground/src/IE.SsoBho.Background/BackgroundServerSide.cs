using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using CalmeMex.IE.SsoBho.Common;
using CalmeMex.Logging;
using CalmeMex.MethodsOverNamedPipe;

namespace CalmeMex.IE.SsoBho.Background
{
    /// <summary>
    /// The background's end of the plug-in's pipe: answers the plug-ins from the <see cref="BhoBackground"/> and passes its notices
    /// and the URLs it wants opened on to them.
    /// </summary>
    public class BackgroundServerSide : ServerSide
    {
        private readonly PipeServer _server;
        private readonly ConcurrentQueue<UrlToOpenArgument> _urlsToOpen = new ConcurrentQueue<UrlToOpenArgument>();
        private readonly ProtectedModeLogger _logger = new ProtectedModeLogger(typeof(BackgroundServerSide));

        public BhoBackground Background { get; }

        /// <summary>Creates the background and registers the plug-in's methods with <paramref name="server"/></summary>
        public BackgroundServerSide(PipeServer server)
        {
            _server = server;

            Timer onlineLoginTimer = null;
            onlineLoginTimer = new Timer(o => LogInOnlineAgain(onlineLoginTimer));
            Background = new BhoBackground(Notify, (url, foreground) =>
            {
                _urlsToOpen.Enqueue(new UrlToOpenArgument(foreground, url));
                UrlToOpen(new UrlToOpenArgument(foreground, url));
            }, onlineLoginTimer);

            server.Register<LogArgument, object>(nameof(Log), Log);
            server.Register<object, BackgroundStateArgument>(nameof(BackgroundState), BackgroundState);
            server.Register<object, UrlToOpenArgument>(nameof(GetUrlToOpen), GetUrlToOpen);
            server.Register<UrlToOpenArgument, object>(nameof(SetUrlToOpen), SetUrlToOpen);
            server.Register<string, bool>(nameof(IsUrlBlacklisted), IsUrlBlacklisted);
            server.Register<string, string>(nameof(GetPermittedBHODomains), GetPermittedBHODomains);
            server.Register<object, Uri>(nameof(GetLocalActiveDirectoryConnectorUri), GetLocalActiveDirectoryConnectorUri);
            server.Register<BookmarkToExecuteArgument, object>(nameof(BookmarkToExecute), BookmarkToExecute);
            server.Register<HandleMessageArgument, HandleMessageArgument>(nameof(HandleMessage), HandleMessage);
        }

        public override object Log(LogArgument argument)
        {
            var message = "Plug-in: " + (argument.Message ?? argument.Exception?.Message);
            var exception = argument.Exception;
            void Write(Action<string> log, Action<string, Exception> logWithException)
            {
                if (exception == null)
                    log(message);
                else
                    logWithException(message, exception);
            }

            switch (argument.Level)
            {
                case Common.LogLevel.Trace:
                    Write(_logger.Trace, _logger.Trace);
                    break;
                case Common.LogLevel.Debug:
                    Write(_logger.Debug, _logger.Debug);
                    break;
                case Common.LogLevel.Info:
                case Common.LogLevel.Notice:
                    Write(_logger.Info, _logger.Info);
                    break;
                case Common.LogLevel.Warn:
                    Write(_logger.Warn, (text, e) => _logger.Warn(text + " " + e));
                    break;
                default:
                    Write(_logger.Error, _logger.Error);
                    break;
            }

            return null;
        }

        public override BackgroundStateArgument BackgroundState(object argument) =>
            new BackgroundStateArgument(Background.IsCredentialsLogin, Background.IsIndividualUser, Background.LoggedIn, Background.WebAppUrl, Background.WhitelabelWebAppUrl);

        public override UrlToOpenArgument GetUrlToOpen(object argument) => _urlsToOpen.TryDequeue(out var url) ? url : null;

        public override object SetUrlToOpen(UrlToOpenArgument argument)
        {
            _urlsToOpen.Enqueue(argument);
            return null;
        }

        public override bool IsUrlBlacklisted(string url) => url != null && Background.Blacklist.Any(o => o.IsMatch(url));

        public override string GetPermittedBHODomains(string argument) => Background.PermittedBHODomains;

        public override Uri GetLocalActiveDirectoryConnectorUri(object argument) => Background.AdcUri;

        /// <summary>A tab has opened a page at <see cref="BookmarkToExecuteArgument.Authority"/>: a bookmark waiting there is now that tab's to run</summary>
        public override object BookmarkToExecute(BookmarkToExecuteArgument argument)
        {
            if (Background.BookmarksToRegisterForExecution.TryGetValue(argument.Authority, out var bookmark))
            {
                Background.BookmarksToRegisterForExecution.Remove(argument.Authority);
                Background.SetBookmarkToExecuteForTab(argument.BhoId, bookmark);
            }

            return null;
        }

        /// <summary>
        /// Runs the message's handler: its response (JSON, null as "null") goes back to the page; without a handler the message goes
        /// on to the page's content script as it is; a handler that returns nothing sends nothing back (Data null).
        /// </summary>
        public override HandleMessageArgument HandleMessage(HandleMessageArgument argument)
        {
            var result = Background.HandleMessage(argument.BhoId, argument.Name, argument.Data);
            var response = result.Item2;
            if (result.Item1)
                return new HandleMessageArgument(argument.BhoId, argument.Name, argument.Data, true);

            return new HandleMessageArgument(argument.BhoId, response?.ResponseMessageName ?? argument.Name, response == null ? null : response.SerializedData ?? "null", false);
        }

        public override void Notify(string noticeName, object argument) => _server.Notify(noticeName, argument);

        /// <summary>
        /// Every few minutes while in local-cache mode (see <see cref="BhoBackground.AttemptAutomaticLogin"/>): once the CalmeMex API
        /// answers again, log in online.
        /// </summary>
        private void LogInOnlineAgain(Timer onlineLoginTimer)
        {
            try
            {
                Background.FetchWhitelabel().Wait();
                if (Background.CalmeMexApiOnline)
                {
                    onlineLoginTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    Background.LogOut();
                    Background.AttemptAutomaticLogin(false).Wait();
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Unable to log in online again.");
            }
        }
    }
}
