/*
 * Keeps one process-wide set of shared services: the API client, the hub update events, the
 * combined bookmark list and the web app addresses. It also coordinates unlocking a locked
 * bookmark. A caller registers a pending completion source keyed by the bookmark's
 * DataSetInstanceId. The agent posts a request to create an unlock session and opens the default
 * browser at the unlock page. When the bookmark list raises ItemsUnlocked, the matching source is
 * completed. UnlockBookmark ties these steps together and blocks for up to the timeout.
 */
using System.Collections.Concurrent;
using CalmeMex.BookmarksList;
using CalmeMex.BookmarksList.Events;
using CalmeMex.DesktopAgent.SystrayApp.Configuration;
using CalmeMex.DesktopAgent.SystrayApp.Controls;
using CalmeMex.DesktopAgent.SystrayApp.DesktopDsl;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Bookmarks;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.Authentication;
using CalmeMex.Windows.Native;
using CalmeMex.Windows.Native.Helpers;

namespace CalmeMex.DesktopAgent.SystrayApp
{
    public class GlobalState
    {
        /// <summary>
        /// Volatile so that the double-checked read in Instance sees a fully constructed object
        /// when another thread creates it.
        /// </summary>
        private static volatile GlobalState? _instance;

        private static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        /// Guards only the creation of the singleton; the pending-unlock map is locked on itself
        /// instead.
        /// </summary>
        private static object _lockObject = new object();

        /// <summary>
        /// Number of seconds UnlockBookmark waits for the unlocked notification after the unlock
        /// request has been started.
        /// </summary>
        public const uint UnlockBookmarkTimeoutSeconds = 30;

        public static GlobalState Instance 
        {
            get 
            {
                if (_instance == null)
                {
                    lock (_lockObject)
                    {
                        if (_instance == null) _instance = new GlobalState();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Holds at most one pending waiter per DataSetInstanceId. Every read and write happens
        /// inside a lock on this dictionary.
        /// </summary>
        private static Dictionary<int, TaskCompletionSource<DesktopBookmarkModel?>> _unlockTaskCompletionSources = new Dictionary<int, TaskCompletionSource<DesktopBookmarkModel?>>();

        public string ManagerPublicKeyPem { get; set; } = string.Empty;

        public ConcurrentDictionary<ExecutingScriptThreadContext, object> ExecutingScriptThreadContexts { get; set; } = new ConcurrentDictionary<ExecutingScriptThreadContext, object>();

        private GlobalState()
        {
            // The Uri constructor throws UriFormatException if the configured API URL is not
            // absolute, so creating the singleton fails in that case.
            WebAppUri = new Uri(AppSettings.CalmeMexApiUrl, UriKind.Absolute);
            // Starts equal to WebAppUri but can be replaced later; it is the base of the browser
            // unlock link.
            WhitelabelWebAppUrl = WebAppUri;

            _logger.Info($"WebApp URL: {WebAppUri}");

            ApiClient2 = new ApiClient2(WebAppUri, false);
            UpdateEvents = new HubProxyUpdateEvents();
            Bookmarks = new AllBookmarksList<DesktopBookmarkModel, WebBookmarkModel>(ApiClient2, new EncryptionMethods(), UpdateEvents, new EnhancedDesktopLogger(typeof(AllBookmarksList<DesktopBookmarkModel, WebBookmarkModel>)));

            UpdateEvents.Resume();
            // The list starts with no items.
            Bookmarks.Initialise(new IBookmarkModel[0]);

            // Completes the waiter of each item that was unlocked. Items with no pending waiter
            // are ignored.
            Bookmarks.ItemsUnlocked += delegate (object s, ItemsUnlockedEventArgs e) 
            {
                foreach (var bookmark in e.UnlockedItems)
                {
                    TaskCompletionSource<DesktopBookmarkModel?> tcs;
                    bool found;
                    lock (_unlockTaskCompletionSources)
                    {
                        // The entry is removed under the lock before it is completed, so each
                        // source is completed at most once. A repeated unlock event for the same
                        // id finds nothing.
                        found = _unlockTaskCompletionSources.TryGetValue(bookmark.DataSetInstanceId, out tcs!);
                        if (found) _unlockTaskCompletionSources.Remove(bookmark.DataSetInstanceId);
                    }
                    if (found)
                    {
                        // Runs after the lock is released, so continuations of the task do not run
                        // while the lock is held. An item that is not a DesktopBookmarkModel
                        // completes the waiter with null.
                        tcs.SetResult(bookmark as DesktopBookmarkModel);
                        _logger.Trace($"{(String.IsNullOrWhiteSpace(bookmark.Title) ? $"Bookmark/app {bookmark.DataSetInstanceId}" : $"\"{bookmark.Title}\"")} was unlocked.");
                    }
                }
            };
        }

        public ApiClient2 ApiClient2 { get; private set; }

        public HubProxyUpdateEvents UpdateEvents { get; private set; }

        public AllBookmarksList<DesktopBookmarkModel, WebBookmarkModel> Bookmarks { get; private set; }

        public Uri WebAppUri { get; private set; }

        public Uri WhitelabelWebAppUrl { get; set; }

        public bool CalmeMexApiOnline { get; set; } = false;

        public bool RunningInLocalCacheMode { get; set; } = false;

        public static Task<DesktopBookmarkModel?> WaitUntilBookmarkUnlocked(DesktopBookmarkModel bookmark)
        {
            var tcs = new TaskCompletionSource<DesktopBookmarkModel?>();

            lock (_unlockTaskCompletionSources)
            {
                // If the id is already pending, the existing task is returned and the new source
                // is discarded. Concurrent callers for one bookmark therefore share one result.
                if (_unlockTaskCompletionSources.TryGetValue(bookmark.DataSetInstanceId, out var existing)) return existing.Task;
                _unlockTaskCompletionSources.Add(bookmark.DataSetInstanceId, tcs);
            }

            return tcs.Task;
        }

        public static bool WaitingUntilBookmarkUnlocked(DesktopBookmarkModel bookmark)
        {
            lock (_unlockTaskCompletionSources)
            {
                return _unlockTaskCompletionSources.ContainsKey(bookmark.DataSetInstanceId);
            }
        }

        /// <summary>
        /// Removes and cancels a pending waiter, if there is one. Anyone still waiting on its task
        /// gets a cancellation, and the call does nothing when the id is not pending.
        /// </summary>
        public static void ForgetBookmarkUnlocked(DesktopBookmarkModel bookmark)
        {
            TaskCompletionSource<DesktopBookmarkModel?> tcs;

            lock (_unlockTaskCompletionSources)
            {
                if (_unlockTaskCompletionSources.TryGetValue(bookmark.DataSetInstanceId, out tcs))
                {
                    _unlockTaskCompletionSources.Remove(bookmark.DataSetInstanceId);
                    tcs.TrySetCanceled();
                }
            }
        }

        /// <summary>
        /// This will wait for the bookmark to be unlocked!
        /// </summary>
        /// <param name="bookmark"></param>
        /// <returns></returns>
        public static DesktopBookmarkModel? UnlockBookmark(DesktopBookmarkModel bookmark)
        {
            // Stays null when the wait times out or the unlocked item was not a
            // DesktopBookmarkModel.
            DesktopBookmarkModel? unlockedBookmark = null;

            // Registered before the request is sent, so an unlock event that arrives quickly is
            // not missed.
            var unlockedBookmarkNotificationTask = WaitUntilBookmarkUnlocked(bookmark);

            var thread = new Thread(() =>
            {
                OpenBrowserToUnlockBookmark(bookmark);
            });

            thread.Start();
            // OpenBrowserToUnlockBookmark returns once the POST is started and its continuation
            // attached. The join is therefore short, and the browser opens later from the
            // continuation while the timeout below is already running.
            thread.Join();

            // Wait throws AggregateException instead of returning false if the task is cancelled
            // by ForgetBookmarkUnlocked during the wait.
            if (unlockedBookmarkNotificationTask.Wait(TimeSpan.FromSeconds(UnlockBookmarkTimeoutSeconds)))
            {
                unlockedBookmark = unlockedBookmarkNotificationTask.Result;

                if (unlockedBookmark != null)
                {
                    // Locks the bookmark or workgroup of the enforced policy again once the
                    // unlocked copy is in hand. The policy id must be set here, because reading
                    // Value from a null id throws.
                    GlobalState.Instance.Bookmarks.LockBookmarkOrWorkgroup(unlockedBookmark.EnforcedAccountAppAccessPolicyId!.Value);
                }
            }
            else
            {
                // Drops the stale entry so that a late unlock event cannot complete it and a later
                // call starts a fresh wait.
                ForgetBookmarkUnlocked(bookmark);

                AgentUiApplicationContext.Current.ShowInfoNotificationMessage("A bookmark/app wasn't unlocked", 
                    (String.IsNullOrWhiteSpace(bookmark.Title) ? $"Bookmark/app {bookmark.DataSetInstanceId}" : $"\"{bookmark.Title}\"") + " is still locked."
                );
            }

            return unlockedBookmark;
        }

        private static void OpenBrowserToUnlockBookmark(IBookmarkModel bookmark)
        {
            // The request is HMAC-signed with the session identifier and carries the enforced
            // policy id as its payload. It needs a logged-in user and a non-null policy id.
            var requestMessage = new UnifiedRequestMessageBaseParametersT<int>()
            {
                ClientIdentifier = ApplicationState.Current.UserContext.LoginResult!.SystemUserIdentifier,
                HmacSigningKey = ApplicationState.Current.UserContext.LoginResult!.SessionIdentifier,
                HmacSigningKeyType = HmacSigningKeyType.SessionIdentifier2FaNotRequiredOrVerified,
                Payload = bookmark.EnforcedAccountAppAccessPolicyId!.Value,
                UseHMAC = true
            };

            // The continuation runs when the POST finishes. Reading t.Result rethrows any failure
            // of the POST inside the continuation's own task, which nothing here observes.
            GlobalState.Instance.ApiClient2.PostAsync<UnifiedRequestMessageBaseParametersT<int>, ApiBaseResponse<UserAuthentication3Model>>("/api/v3/AccountAppAccessPolicy/CreateAccountAppAccessPolicyUnlockSession", requestMessage).ContinueWith(t => 
            {
                // A successful response supplies the unlock session id and the validation code
                // that are put into the browser link.
                if (t.Result.Successful)
                {
                    var browserPath = BrowserHelper.GetDefaultBrowserPath();
                    // With no default browser, the user only gets a notice, and the waiting caller
                    // runs into its timeout.
                    if (String.IsNullOrWhiteSpace(browserPath))
                    {
                        _logger.Info("No default browser set.");
                        AgentUiApplicationContext.Current.ShowInfoNotificationMessage("Default browser not set",
                            $"Can't unlock {(String.IsNullOrWhiteSpace(bookmark.Title) ? $"bookmark/app {bookmark.DataSetInstanceId}" : $"\"{bookmark.Title}\"")} from a browser."
                        );
                    }
                    else
                    {
                        try
                        {
                            // The path is appended to the base URL's text directly, so that text
                            // must end with a slash for the link to be well formed.
                            System.Diagnostics.Process.Start(
                                browserPath,
                                $"{GlobalState.Instance.WhitelabelWebAppUrl}Login/UnlockApplication?uasId={t.Result.Payload.UserAuthenticationSessionId}&vc={t.Result.Payload.ValidationCode}"
                            );

                            AgentUiApplicationContext.Current.ShowInfoNotificationMessage("A bookmark/app needs to be unlocked", 
                                $"Please unlock {(String.IsNullOrWhiteSpace(bookmark.Title) ? $"bookmark/app {bookmark.DataSetInstanceId}" : $"\"{bookmark.Title}\"")} from the browser."
                            );
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(ex, "Error starting browser.");

                            AgentUiApplicationContext.Current.ShowErrorNotificationMessage("Cannot launch default browser",
                                $"Can't unlock {(String.IsNullOrWhiteSpace(bookmark.Title) ? $"bookmark/app {bookmark.DataSetInstanceId}" : $"\"{bookmark.Title}\"")} from a browser."
                            );
                        }
                    }
                }
                else
                {
                    // A failed request is only logged, so UnlockBookmark waits out the full
                    // timeout and then reports the bookmark as still locked.
                    _logger.Warn($"Unable to unlock DSI {bookmark.DataSetInstanceId}.");
                }
            });
        }
    }
}
