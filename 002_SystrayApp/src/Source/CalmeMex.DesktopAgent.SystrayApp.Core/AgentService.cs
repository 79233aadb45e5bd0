/*
 * Runs the desktop agent as a WinForms application context. OnStart creates a Quartz scheduler,
 * schedules user-discovery, login, bookmark and keep-alive jobs, starts a Windows hook monitor on
 * its own STA thread, and subscribes to messaging-hub events. Login and logout, whether they
 * arrive from jobs or from SignalR, go through the shared ApplicationState and GlobalState
 * singletons under LoginUserJob.LogInLock. A raised login-status change then fills or clears the
 * bookmarks list. OnStop undoes this in order and depends on OnStart having set the scheduler and
 * hook thread fields.
 */
using CalmeMex.DesktopAgent.SystrayApp.SystemMonitor;
using CalmeMex.DesktopAgent.SystrayApp.Jobs;
using CalmeMex.Logging;
using CalmeMex.Windows.Native;
using CalmeMex.Windows.Native.EventHooks;
using Quartz.Impl;
using Quartz;
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CalmeMex.DesktopAgent.SystrayApp.DesktopDsl;
using CalmeMex.DesktopAgent.SystrayApp.Controls;
using CalmeMex.DesktopAgent.SystrayApp.Bookmarks;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.DesktopClient;
using V2Api = CalmeMex.Model.Common.V2Api;
using V3Api = CalmeMex.Model.Common.V3Api;
namespace CalmeMex.DesktopAgent.SystrayApp;

public class AgentService : ApplicationContext
{
    /// <summary>
    /// Only subscribes to state events here; jobs, threads and the scheduler are not created until
    /// OnStart runs.
    /// </summary>
    public AgentService()
    {
        // Attach to the login status changing event
        ApplicationState.Current.LoggedInStatusChanged += Current_LoggedInStatusChanged;

        // Subscribe to bookmark collection changes
        GlobalState.Instance.Bookmarks.CollectionChanged += Bookmarks_CollectionChanged;

        // Subscribe to bookmarks list Ready status changes
        GlobalState.Instance.Bookmarks.PropertyChanged += (s, e) =>
        {
            // PropertyChanged fires for any property, so the name is checked first, and only a
            // change to Ready being true is reported.
            if (e.PropertyName == nameof(GlobalState.Instance.Bookmarks.Ready))
            {
                if (GlobalState.Instance.Bookmarks.Ready)
                {
                    // The bookmarks are ready, you can start doing things with them now...
                    Console.WriteLine("Bookmarks are now ready.");
                }
            }
        };
    }

    /// <summary>
    /// Writes one debug line per collection change, keyed on the action. A Move action matches no
    /// case, so nothing is logged for it.
    /// </summary>
    private void Bookmarks_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Log collection changes for debugging
        switch (e.Action)
        {
            case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                _logger.Debug("An item was added to the bookmarks collection.");
                break;
            case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                _logger.Debug("An item was removed from the bookmarks collection.");
                break;
            case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                _logger.Debug("An item was replaced in the bookmarks collection.");
                break;
            case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                _logger.Debug("The bookmark collection was reset.");
                break;
        }
    }

    public void OnStart(string[] args)
    {
        // Application.ProductVersion reads the version from the running assembly's metadata.
        _logger.Info($"Starting Desktop Agent {Application.ProductVersion}.", LoggerMessageCode.ServiceStart);

        _logger.Trace($"Running as a {(Environment.Is64BitProcess ? "64-bit" : "32-bit")} process on a {(Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit")} OS.");

        // Initialise the job scheduler
        InitialiseJobScheduler();

        // Each && short-circuits, so the first failing step skips all later ones. For example, if
        // StartLoginUserJob returns false, neither the bookmarks job nor the hook thread is
        // started.
        var result = StartDiscoverUserJob();
        result = result && StartLoginUserJob();
        result = result && StartEnsureBookmarksJob();

        result = result && StartHookMonitorContextThread();

        // A false result here can come from a job that failed to schedule and not only from the
        // hook. In that case this retry is the first attempt to start the hook thread.
        if (!result)
        {
            _logger.Info("Attempting to start the OS monitor hook for the 2nd time...");
            result = StartHookMonitorContextThread();
        }

        // Without a running hook monitor, the keep-alive jobs and the SignalR wiring below are
        // never set up.
        if (!result)
        {
            _logger.Info("Unable to start the OS monitor hook, exiting.");
            return;
        }

        // This chain starts afresh, so the keep-alive jobs are scheduled whatever happened with
        // the earlier jobs. The final trace only reports whether every step in this chain
        // succeeded.
        result = StartMessagingHubKeepAliveJob();
        result = result && StartSignalRServerKeepAliveJob();
        result = result && SetUpSignalR();

        _logger.Trace((result ? "All" : "Not all") + " jobs started.");
    }

    /// <summary>
    /// Tears down in a fixed order: script threads, then the hook monitor, then the scheduler, then
    /// the messaging hub and the SignalR server. An exception at any step skips the steps after it
    /// and is logged once by the catch.
    /// </summary>
    public void OnStop()
    {
        _logger.Info("Stopping Desktop Agent.", LoggerMessageCode.ServiceStop);

        try
        {
            if (!StopRunningScriptsThread())
            {
                _logger.Error($"Error stopping Desktop Agent.  Could not stop running scripts.");
            }


            if (!StopHookMonitorContextThread())
            {
                _logger.Error($"Error stopping Desktop Agent.  Could not stop the OS monitor hook.");
            }

            // Shutdown(true) waits for jobs that are already running to finish, so stopping can
            // take as long as the slowest job in progress.
            StopScheduledJobs();

            // Stop messaging hub listener
            CalmeMex.DesktopAgent.SystrayApp.SystemMonitor.MessagingHubListener.Current.Stop();

            // Blocks the calling thread until the asynchronous SignalR server stop completes.
            SignalRServer.Stop().GetAwaiter().GetResult();

            _logger.Info("Stopped Desktop Agent.", LoggerMessageCode.ServiceStop);
        }
        catch (Exception error)
        {
            _logger.Error(error, LoggerMessageCode.ServiceError);
        }
    }

    /// <summary>
    /// Must run before any Start*Job method, because each of them schedules on _quartzScheduler.
    /// </summary>
    void InitialiseJobScheduler()
    {
        _quartzScheduler = StdSchedulerFactory.GetDefaultScheduler().GetAwaiter().GetResult();
        _quartzScheduler.Start();
    }

    /// <summary>
    /// Schedules the discovery job to fire immediately and then every 5 seconds, with no end.
    /// Returns false and logs the error if scheduling throws.
    /// </summary>
    bool StartDiscoverUserJob()
    {
        _logger.Trace("Defining Discover User Job.");

        try
        {
            var job = JobBuilder.Create<DiscoverUserJob>()
                .WithIdentity("DiscoverUser")
                .Build();

            // Create trigger.
            var trigger = TriggerBuilder.Create()
                .WithIdentity("DiscoverUserTrigger")
                .StartNow()
                .WithSchedule(SimpleScheduleBuilder.RepeatSecondlyForever(5))
                .Build();

            // Tell Quartz to schedule the job using our trigger
            _quartzScheduler.ScheduleJob(job, trigger);
        }
        catch (Exception error)
        {
            _logger.Error("Could not schedule Discover User Job.", LoggerMessageCode.JobScheduling);
            _logger.Error(error, LoggerMessageCode.JobScheduling);
            return false;
        }

        return true;
    }

    /// <summary>
    /// The trigger has no repeat schedule and starts at DateTimeOffset.MaxValue, so the job sits
    /// scheduled but does not fire on its own. Its key "LoginUser" must match the literal that
    /// OnLogout pauses.
    /// </summary>
    bool StartLoginUserJob()
    {
        _logger.Trace("Defining Login User Job.");

        try
        {
            var job = JobBuilder.Create<LoginUserJob>()
                .WithIdentity("LoginUser")
                .Build();

            // Create trigger.
            var trigger = TriggerBuilder.Create()
                .StartAt(DateTimeOffset.MaxValue) // Feature of Quartz, so that the job can later be enabled by resuming it.
                .WithIdentity("LoginUserTrigger")
                .Build();

            // Tell Quartz to schedule the job using our trigger
            _quartzScheduler.ScheduleJob(job, trigger);
        }
        catch (Exception error)
        {
            _logger.Error("Could not schedule Login User Job.", LoggerMessageCode.JobScheduling);
            _logger.Error(error, LoggerMessageCode.JobScheduling);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Schedules a heartbeat that fires now and then every IntervalMessagingHubKeepAliveJob seconds
    /// (30), repeating forever.
    /// </summary>
    bool StartMessagingHubKeepAliveJob()
    {
        _logger.Trace("Defining Messaging Hub Keep Alive Job.");

        try
        {
            var job = JobBuilder.Create<MessagingHubKeepAliveJob>().WithIdentity(IdentityMessagingHubKeepAliveJob).Build();

            // Create trigger.
            var trigger = TriggerBuilder.Create()
                .WithIdentity(IdentityTriggerMessagingHubKeepAlive)
                .StartNow()
                .WithSimpleSchedule(x => x
                    .WithIntervalInSeconds(IntervalMessagingHubKeepAliveJob)
                    .RepeatForever())
                .Build();

            // Tell Quartz to schedule the job using our trigger
            _quartzScheduler.ScheduleJob(job, trigger);
        }
        catch (Exception error)
        {
            _logger.Error("Could not schedule Messaging Hub Keep Alive Job.", LoggerMessageCode.JobScheduling);
            _logger.Error(error, LoggerMessageCode.JobScheduling);
            return false;
        }

        return true;
    }

    /// <summary>
    /// This job will attempt to act as a continuous keep alive heartbeat job for the SignalR Server.
    /// </summary>
    bool StartSignalRServerKeepAliveJob()
    {
        _logger.Trace("Defining SignalR Server Keep Alive Job.");

        try
        {
            // Fires immediately and then every IntervalSignalRServerKeepAliveJob seconds (30),
            // with no end.
            var job = JobBuilder.Create<SignalRServerKeepAliveJob>().WithIdentity(IdentitySignalRServerKeepAliveJob).Build();

            // Create trigger.
            var trigger = TriggerBuilder.Create()
                .WithIdentity(IdentityTriggerSignalRServerKeepAlive)
                .StartNow()
                .WithSimpleSchedule(x => x
                    .WithIntervalInSeconds(IntervalSignalRServerKeepAliveJob)
                    .RepeatForever())
                .Build();

            // Tell Quartz to schedule the job using our trigger
            _quartzScheduler.ScheduleJob(job, trigger);
        }
        catch (Exception error)
        {
            _logger.Error("Could not schedule SignalR Server Keep Alive Job.", LoggerMessageCode.JobScheduling);
            _logger.Error(error, LoggerMessageCode.JobScheduling);
            return false;
        }

        return true;
    }

    /// <summary>
    /// The first run comes 30 seconds after scheduling and the job then repeats every
    /// IntervalEnsureBookmarksJob seconds. For example, scheduled at 12:00:00, it runs at 12:00:30,
    /// 12:01:00 and so on.
    /// </summary>
    bool StartEnsureBookmarksJob()
    {
        _logger.Trace("Defining Ensure Bookmarks Job.");

        try
        {
            var job = JobBuilder.Create<EnsureBookmarksJob>().WithIdentity(IdentityEnsureBookmarksJob).Build();

            // Create trigger.
            var trigger = TriggerBuilder.Create()
                .WithIdentity(IdentityTriggerEnsureBookmarksJob)
                .StartAt(DateTime.UtcNow.AddSeconds(30)) // Start after 30s to allow some bookmarks to be added, so that initially the menu is not empty.
                .WithSimpleSchedule(x => x
                    .WithIntervalInSeconds(IntervalEnsureBookmarksJob)
                    .RepeatForever())
                .Build();

            // Tell Quartz to schedule the job using our trigger
            _quartzScheduler.ScheduleJob(job, trigger);
        }
        catch (Exception error)
        {
            _logger.Error("Could not schedule Ensure Bookmarks Job.", LoggerMessageCode.JobScheduling);
            _logger.Error(error, LoggerMessageCode.JobScheduling);
            return false;
        }

        return true;
    }

    void StopScheduledJobs()
    {
        _logger.Trace("Stopping job scheduler.");
        _quartzScheduler.Shutdown(true);
    }

    /// <summary>
    /// Hooks every messaging-hub event to its handler. It always returns true, so in OnStart it
    /// cannot fail the job chain.
    /// </summary>
    private bool SetUpSignalR()
    {
        MessagingHubListener.Current.UserDisabled += OnUserDisabled;   
        MessagingHubListener.Current.LaunchBookmark += OnLaunchBookmark;
        MessagingHubListener.Current.BrowserExtensionPageLoaded += BrowserExtensionPageLoaded;
        MessagingHubListener.Current.LoginFromWebAppSession += OnLoginFromWebAppSession;
        MessagingHubListener.Current.Logout += OnLogout;
        MessagingHubListener.Current.Reconnected += OnReconnected;
      
        return true;
    }


    /// <summary>
    /// Handles login requests received via SignalR from web app sessions.
    /// </summary>
    private void OnLoginFromWebAppSession(object sender, V3Api.LoginResult3 loginResult)
    {
        // Runs under LoginUserJob.LogInLock, the same lock LoginUserJob uses, so a web-session
        // login and a job-driven login cannot both set the user at once.
        _logger.Info("=== Received Login Request from Web App Session via SignalR ===");

        lock (LoginUserJob.LogInLock)
        {
            // The first login wins. A second request while a user is logged in leaves the existing
            // LoginResult untouched.
            if (ApplicationState.LoggedIn)
            {
                _logger.Info($"Ignoring web session login request - Desktop Agent already logged in as: {ApplicationState.Current.UserContext.LoginResult?.UserName}");
                return;
            }

            // Set the login result from the web app session
            _logger.Info($"Processing web session login for user: {loginResult.UserName}");
            _logger.Debug("Session identifiers received for web session login.");

            // Update the application state
            ApplicationState.Current.UserContext.LoginResult = loginResult;
            // LoginResult is set before the LoggedIn flag, and both are set before the status
            // event is raised. Handlers therefore see a complete user context.
            ApplicationState.LoggedIn = true;

            // Raise the logged in status changed event to trigger bookmark initialization
            ApplicationState.Current.RaiseLoggedInStatusChanged();

            _logger.Info("Desktop Agent logged in successfully via web app session");
        }
    }

    /// <summary>
    /// Handles logout requests received via SignalR from web app sessions.
    /// </summary>
    private void OnLogout(object sender, EventArgs args)
    {
        // The LoginUser job is paused before the lock is taken, so it cannot start a new login
        // while the state is being cleared.
        _logger.Info("=== Logout Request Received via SignalR ===");

        // First, suspend the job since user is logging out and thus must be discovered again
        _quartzScheduler.PauseJob(new JobKey("LoginUser"));
        _logger.Debug("LoginUserJob paused during logout");

        lock (LoginUserJob.LogInLock)
        {
            // Only an active session is torn down. The DiscoverUser resume further down runs
            // either way, even when no one was logged in.
            if (ApplicationState.LoggedIn)
            {
                var currentUser = ApplicationState.Current.UserContext.LoginResult?.UserName;
                _logger.Info($"Logging out user: {currentUser}");

                // Clear the login result and reset login state
                ApplicationState.Current.UserContext.LoginResult = null;
                // The state is reset back to server mode: the API client is pointed at WebAppUri
                // again and local cache mode is cleared. The next login therefore does not inherit
                // the previous session's endpoint or mode.
                ApplicationState.LoggedIn = false;

                // Reset API client to server URL
                GlobalState.Instance.ApiClient2.SetUri(GlobalState.Instance.WebAppUri);

                // Reset cache mode
                GlobalState.Instance.RunningInLocalCacheMode = false;

                // Raise the logout event
                ApplicationState.Current.RaiseLoggedInStatusChanged();

                _logger.Info("User logged out successfully");
            }
            else
            {
                _logger.Debug("Logout request received but user was not logged in");
            }
        }

        // Resume the job, so that next login can be discovered
        _quartzScheduler.ResumeJob(new JobKey("DiscoverUser"));
        _logger.Info("DiscoverUserJob resumed to discover next user login");
    }

    /// <summary>
    /// Handles SignalR reconnection events by validating the current session.
    /// </summary>
    private async void OnReconnected(object? sender, EventArgs args)
    {
        // This is async void, so the caller cannot observe failures. For that reason everything
        // after this line is inside a try block whose catch only logs.
        _logger.Info("=== SignalR Reconnected - Validating Session ===");
        _logger.Debug($"Current user: {ApplicationState.Current.UserContext.LoginResult?.UserName}");

        try
        {
            // Build the request from the current login result
            var requestParameters = new V3Api.RequestMessageBaseParametersV3
            {
                SessionIdentifier = ApplicationState.Current.UserContext.LoginResult3.SessionIdentifier,
                SystemUserIdentifier = ApplicationState.Current.UserContext.LoginResult3.SystemUserIdentifier,
                UserSessionId = ApplicationState.Current.UserContext.LoginResult3.UserSessionId
            };

            _logger.Debug("Verifying session validity with server...");

            // Verify if the current session is still valid
            var validateSessionResponse = await GlobalState.Instance.ApiClient2
                .FetchAsync<V3Api.RequestMessageBaseParametersV3, V2Api.ApiBaseResponse<V3Api.SystemUser.SystemUserIdentityModel>>(
                    "/api/v3/SystemUser/GetLoggedInSystemUserIdentity", 
                    requestParameters)
                .ConfigureAwait(false);

            // A successful response means the server still accepts the stored session identifiers,
            // and nothing changes. Any other response falls through to a full logout.
            if (validateSessionResponse.Successful)
            {
                _logger.Info("Session validation successful - user session is still valid");
                return;
            }

            // Session is invalid - log the user out
            _logger.Warn($"Session validation failed: {validateSessionResponse}. Logging out user.");
            OnLogout(sender, args);
        }
        catch (Exception ex)
        {
            _logger.Error($"Error during session validation after reconnect: {ex.Message}", LoggerMessageCode.SessionValidation);
            _logger.Debug(ex.ToString());
        }
    }

    /// <summary>
    /// A static logger, shared by every AgentService instance and used from the scheduler, hook and
    /// SignalR threads.
    /// </summary>
    private static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

    /// <summary>
    /// Assigned only in InitialiseJobScheduler. It is read by the job methods, OnLogout and
    /// StopScheduledJobs.
    /// </summary>
    private IScheduler _quartzScheduler;

    private const string IdentityMessagingHubKeepAliveJob = "MessagingHubKeepAlive";
    private const string IdentityTriggerMessagingHubKeepAlive = "MessagingHubTrigger";
    private const int IntervalMessagingHubKeepAliveJob = 30; // Seconds

    private const string IdentitySignalRServerKeepAliveJob = "SignalRServerKeepAlive";
    private const string IdentityTriggerSignalRServerKeepAlive = "SignalRServerTrigger";
    private const int IntervalSignalRServerKeepAliveJob = 30; // Seconds

    private const string IdentityEnsureBookmarksJob = "EnsureBookmarks";
    private const string IdentityTriggerEnsureBookmarksJob = "EnsureBookmarksTrigger";
    private const int IntervalEnsureBookmarksJob = 30; // Seconds

    /// <summary>
    /// Receives the hook context's WinHookEvent once StartHookMonitorContextThread succeeds.
    /// </summary>
    private HookedEventResponder _hookedEventResponder = new();
    /// <summary>
    /// Written on the hook thread inside WinHookContextMain and read on the starting thread after
    /// the start signal.
    /// </summary>
    private WinHookApplicationContext? _winHookApplicationContext;
    private Thread? _winHookContextThread;
    /// <summary>
    /// Holds the signal that the hook thread sets to release StartHookMonitorContextThread. It is
    /// disposed when that method returns.
    /// </summary>
    private ManualResetEventSlim? _hookMonitorStart;
    
    /// <summary>
    /// Locks the bookmarks collection, so that a login or logout that is still being applied cannot
    /// overlap with another one.
    /// </summary>
    void Current_LoggedInStatusChanged(object? sender, EventArgs e)
    {
        lock (GlobalState.Instance.Bookmarks)
        {
            // The log line reflects whether LoginResult reports success, while the branch below
            // follows the separate LoggedIn flag.
            var loginSucceeded = ApplicationState.Current.UserContext.LoginResult is { Successful: true };
            var userName = ApplicationState.Current.UserContext.LoginResult?.UserName ?? "Unknown";
            
            _logger.Info($"=== Login Status Changed: {(loginSucceeded ? "LOGGED IN" : "LOGGED OUT")} ===");
            
            if (loginSucceeded)
            {
                _logger.Debug($"User: {userName}");
            }
            
            if (ApplicationState.LoggedIn)
            {
                // Check if we're in local cache mode
                if (GlobalState.Instance.RunningInLocalCacheMode)
                {
                    _logger.Info("Initializing bookmarks list (local cache mode - SignalR disabled)");
                }
                else
                {
                    _logger.Info("Initializing bookmarks list and starting SignalR listener");
                    MessagingHubListener.Current.Start();
                }
                
                // Waits synchronously while the lock is held. InitialiseBookmarks uses
                // ConfigureAwait(false) internally, so its continuation does not need the caller's
                // thread. The bool it returns is ignored here because InitialiseBookmarks already
                // logs the outcome.
                InitialiseBookmarks(ApplicationState.Current.UserContext.LoginResult3).Wait();
            }
            else
            {
                // Log detail on separate lines.
                if (MessagingHubListener.Current.MessagingHubConnection is null)
                {
                    _logger.Info("Clearing bookmarks list");
                }
                else
                {
                    _logger.Info("Clearing bookmarks list and stopping SignalR listener");
                    MessagingHubListener.Current.Stop();
                }

                GlobalState.Instance.Bookmarks.Clear();
            }
        }
    }

    /// <summary>
    /// Builds the identification bundle from the login result and passes it to
    /// Bookmarks.Initialise, returning that call's success flag.
    /// </summary>
    async Task<bool> InitialiseBookmarks(V3Api.LoginResult3 loginResult)
    {
        _logger.Debug("Initializing bookmarks with user credentials...");
        
        // The organisation public key arrives as Base64 of UTF-8 text and is turned back into a
        // string. Unlike the two optional fields below it is decoded unconditionally, so a null
        // value makes Convert.FromBase64String throw ArgumentNullException.
        var publicRsaKey = Encoding.UTF8.GetString(Convert.FromBase64String(loginResult.OrganisationPublicRsaKey));

        var success = await GlobalState.Instance.Bookmarks.Initialise(new BookmarksList.IdentificationBundle(
                    loginResult.User.AccountId,
                    loginResult.User.EncryptedPrivateKey is not null ? Convert.FromBase64String(loginResult.User.EncryptedPrivateKey) : null,
                    loginResult.EncryptionVersion,
                    loginResult.OrganisationPartyId,
                    publicRsaKey,
                    loginResult.OrganisationPrivateRsaKey,
                    loginResult.User.PartyId,
                    loginResult.UserName,
                    loginResult.SessionIdentifier,
                    loginResult.SystemUserIdentifier, 
                    loginResult.UserSessionId), 
                    
                    loginResult.ClearPersonKeyKey is not null ? Convert.FromBase64String(loginResult.ClearPersonKeyKey) : null
            ).ConfigureAwait(false);
            
        if (success)
        {
            _logger.Info("Bookmarks initialized successfully");
        }
        else
        {
            _logger.Warn("Bookmarks initialization failed");
        }
        
        return success;
    }

    /// <summary>
    /// Logs the reason for disabling and then takes exactly the same path as a SignalR logout.
    /// </summary>
    void OnUserDisabled(object sender, string message)
    {
        _logger.Warn($"=== User Account Disabled Notification Received ===", LoggerMessageCode.UserDisabled);
        _logger.Info($"Reason: {message}");
        OnLogout(sender, EventArgs.Empty);
    }

    void OnLaunchBookmark(object Sender, int bookmarkId)
    {
        _logger.Info($"Desktop Agent notified to launch bookmark {bookmarkId}.");

        // Hands the bookmark id to the DSL broker. What happens for an unknown id is decided by
        // BookmarkDslBroker.
        BookmarkDslBroker.StartBookmarkWithId(bookmarkId);
    }

    void BrowserExtensionPageLoaded(object Sender, BrowserContentScriptUserAgentDetails userAgentDetails)
    {
    }

    /// <summary>
    /// Starts the hook thread and blocks until it signals that it has started. Returns false if the
    /// context is not set, which OnStart treats as a cue to retry once.
    /// </summary>
    bool StartHookMonitorContextThread()
    {
        _logger.Trace($"Starting Hook Monitor thread.");

        // The field and the local refer to the same event. The using statement disposes it when
        // this method returns, after the wait has completed.
        using var monitorStart = _hookMonitorStart = new ManualResetEventSlim();

        _winHookContextThread = new Thread(WinHookContextMain);
        // The thread runs a WinForms message loop through Application.Run, and WinForms requires a
        // single-threaded apartment.
        _winHookContextThread.SetApartmentState(ApartmentState.STA);
        _winHookContextThread.Start();

        _logger.Trace("Waiting for monitor thread to signal start.");
        _hookMonitorStart.Wait();
        _logger.Trace("Monitor thread start signal received.");

        if (_winHookApplicationContext is null)
        {
            _logger.Error($"Win hook context is null, cannot continue.");
            return false;
        }

        // The event handler is attached before the Start command is sent, so events produced as
        // soon as the context starts are not lost.
        _winHookApplicationContext.OnWinHookEvent += _hookedEventResponder.HookManager_WinHookEvent;
        _winHookApplicationContext.Command = AgentServiceCommand.Start;

        return true;
    }

    /// <summary>
    /// STAThread only takes effect on a program entry point. The apartment for this thread comes
    /// from SetApartmentState in StartHookMonitorContextThread.
    /// </summary>
    [STAThread]
    void WinHookContextMain()
    {
        _logger.Trace($"Hook Monitor thread started.");

        // The context is assigned to the field first and Application.Run then pumps messages on
        // this thread. The call returns only when that context ends its message loop.
        Application.Run(_winHookApplicationContext = new WinHookApplicationContext(_hookMonitorStart));

        _logger.Trace($"Hook Monitor thread exiting.");
    }

    /// <summary>
    /// Sends Stop to the hook context only when the thread is alive and the context exists. It
    /// dereferences _winHookContextThread directly, so it expects OnStart to have created that
    /// thread.
    /// </summary>
    bool StopHookMonitorContextThread()
    {
        _logger.Trace($"Stopping Hook Monitor thread.");

        if (_winHookContextThread.IsAlive is true
                && _winHookApplicationContext is not null)
        {
            _winHookApplicationContext.Command = AgentServiceCommand.Stop;
        }
        else
        {
            _logger.Error($"Hook monitor thread prematurely stopped or application context unexpectedly null.");
        }

        return true;
    }

    bool StopRunningScriptsThread()
    {
        _logger.Trace($"Stopping running scripts threads.");

        try
        {
            // Null-conditional checks let a missing GlobalState, or a missing dictionary of script
            // contexts, skip the loop instead of throwing.
            if (GlobalState.Instance?.ExecutingScriptThreadContexts?.Keys != null)
            {
                foreach (var executingScriptThreadContext in GlobalState.Instance.ExecutingScriptThreadContexts.Keys)
                {
                    // Only contexts whose script thread is still alive get StopEventLoop, so
                    // finished or never-started threads are skipped.
                    if (executingScriptThreadContext.ScriptRunThread?.IsAlive == true)
                    {
                        executingScriptThreadContext.StopEventLoop();
                    }
                }
            }
        }
        catch (Exception error)
        {
            // Errors here are logged and swallowed, so OnStop always moves on to stopping the hook
            // monitor.
            _logger.Info(error, "Error killing scripts.");
        }

        // This step also sends Stop to the hook context, using the same conditions as
        // StopHookMonitorContextThread.
        if (_winHookContextThread.IsAlive is true
                && _winHookApplicationContext is not null)
        {
            _winHookApplicationContext.Command = AgentServiceCommand.Stop;
        }
        else
        {
            _logger.Error($"Hook monitor thread prematurely stopped or application context unexpectedly null.");
        }
        return true;
    }
}
