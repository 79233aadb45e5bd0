/*
 * Runs the desktop agent's lifetime as a WinForms ApplicationContext. OnStart creates a Quartz
 * scheduler, schedules the login, bookmark and keep-alive jobs, starts an STA thread that runs the
 * OS hook message loop, and attaches messaging hub event handlers. OnStop undoes these steps in
 * reverse. Login changes from the hub (web app login, logout, disabled user, dead session after
 * reconnect) are applied under LoginUserJob.LogInLock and then announced through ApplicationState.
 * The LoggedInStatusChanged handler then starts or stops the hub listener and fills or clears the
 * bookmark list. InitialiseJobScheduler must run before any job is scheduled, because every job
 * method uses the scheduler field.
 */
using CalmeMex.ActiveDirectory;
using CalmeMex.ActiveDirectory.Dto;
using CalmeMex.BookmarksList;
using CalmeMex.DesktopAgent.SystrayApp.Bookmarks;
using CalmeMex.DesktopAgent.SystrayApp.Controls;
using CalmeMex.DesktopAgent.SystrayApp.DesktopDsl;
using CalmeMex.DesktopAgent.SystrayApp.Jobs;
using CalmeMex.DesktopAgent.SystrayApp.SystemMonitor;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Bookmarks;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.SystemUser;
using CalmeMex.Windows.Native;
using Quartz;
using Quartz.Impl;
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;



namespace CalmeMex.DesktopAgent.SystrayApp
{
  /// <summary>
  /// OnStart and OnStop are ordinary public methods, not overrides. The hook message loop runs
  /// under a second context on its own thread, not under this one.
  /// </summary>
  public class CalmeMexAgentService : ApplicationContext
  {
    /// <summary>
    /// Stays null until InitialiseJobScheduler runs in OnStart. Every job start, pause, resume and
    /// stop method, and OnReconnected, dereferences it.
    /// </summary>
    private IScheduler _quartzScheduler;
    /// <summary>
    /// OnReconnected also uses this value when it rebuilds the login trigger, so the two schedules
    /// always match.
    /// </summary>
    public const int InitialIntervalLoginUserJobMinutes = 1;
    public const int MaxIntervalLoginUserJobMinutes = 60;
    /// <summary>
    /// Used as seconds both for the first delay and for the repeat, so the first bookmark check
    /// runs 30 seconds after scheduling and then every 30 seconds.
    /// </summary>
    public const int IntervalEnsureBookmarksJob = 30;
    /// <summary>
    /// Assigned on the hook thread inside WinHookContextMain. The starting thread reads it only
    /// after _hookMonitorStart has been set.
    /// </summary>
    private WinHookApplicationContext _winHookApplicationContext;
    private Thread _winHookContextThread;
    /// <summary>
    /// Handshake event handed to WinHookApplicationContext. StartHookMonitorContextThread blocks on
    /// it until the hook thread signals.
    /// </summary>
    private ManualResetEventSlim _hookMonitorStart;

    /// <summary>
    /// Receives OnWinHookEvent once the hook context exists. One responder is kept for the object's
    /// lifetime.
    /// </summary>
    private HookedEventResponder _hookedEventResponder = new HookedEventResponder();

    /// <summary>
    /// Job and trigger names are Quartz keys. OnReconnected rebuilds a trigger with
    /// IdentityTriggerLoginUserJob so that RescheduleJob finds the existing one, so the two must
    /// stay the same string.
    /// </summary>
    private string IdentityLoginUserJob = "LoginUser";
    private string IdentityTriggerLoginUserJob = "LogonTrigger";

    private string IdentityMessagingHubKeepAliveJob = "MessagingHubKeepAlive";
    private string IdentityTriggerMessagingHubKeepAlive = "MessagingHubTrigger";
    /// <summary>
    /// Seconds between keep-alive runs; the first run starts immediately.
    /// </summary>
    private int IntervalMessagingHubKeepAliveJob = 30;

    private string IdentityEnsureBookmarksJob = "EnsureBookmarks";
    private string IdentityTriggerEnsureBookmarksJob = "EnsureBookmarksTrigger";


    /// <summary>
    /// Only subscribes to events here. No job, thread or hub work begins until OnStart.
    /// </summary>
    public CalmeMexAgentService()
    {
      ApplicationState.Current.LoggedInStatusChanged += Current_LoggedInStatusChanged;

      GlobalState.Instance.Bookmarks.CollectionChanged += Bookmarks_CollectionChanged;
      // Writes to the console only when Ready is the changed property and its new value is true.
      GlobalState.Instance.Bookmarks.PropertyChanged += (s, e) =>
      {
        if (e.PropertyName == nameof(GlobalState.Instance.Bookmarks.Ready) && GlobalState.Instance.Bookmarks.Ready)
        {
          Console.WriteLine("Bookmarks are now ready.");
        }
      };
    }

    /// <summary>
    /// Only logs. Move, and any other action not listed, falls through the switch silently.
    /// </summary>
    private void Bookmarks_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          _logger.Info("An item was added to the bookmarks collection.");
          break;
        case NotifyCollectionChangedAction.Remove:
          _logger.Info("An item was removed from the bookmarks collection.");
          break;
        case NotifyCollectionChangedAction.Replace:
          _logger.Info("An item was replaced in the bookmarks collection.");
          break;
        case NotifyCollectionChangedAction.Reset:
          _logger.Info("The bookmark collection was reset.");
          break;
      }
    }


    public void OnStart(string[] args)
    {
      _logger.Info("Starting Desktop Agent " + Application.ProductVersion + ".", LoggerMessageCode.Starting);
      _logger.Trace(string.Format("Running as a {0}-bit process on a {1}-bit OS.", Environment.Is64BitProcess ? "64" : "32", Environment.Is64BitOperatingSystem ? "64" : "32"));

      // Must come before any Start*Job call, which would otherwise hit a null scheduler.
      InitialiseJobScheduler();

      bool result;
      result = true;

      // Stays false if DetermineParameters throws, so a failure counts as "no AD parameters" and
      // the login job is skipped.
      bool anyAdLogonParametersFound = false;
      try
      {
        AdLoginParameters parameters = Authentication.DetermineParameters();

        anyAdLogonParametersFound = (parameters != null && !string.IsNullOrWhiteSpace(parameters.CalmeMexUsername));
      }
      catch
      {
        // Don't care, just ignore, we're just working out whether we should start the AD
        // login job.  Obviously, if we can't determine whether there are any AD login
        // parameters then there probably aren't.
      }

      // Only an AD username starts the login job. If scheduling it fails, OnStart returns before
      // the bookmark job, hook or hub handlers are set up.
      if (anyAdLogonParametersFound)
      {
        if (!StartLoginUserJob())
        {
          _logger.Info("Unable to start the login user job, exiting.");
          return;
        }
      }

      // The && chain short-circuits. If the bookmark job fails, result is false, so the hook start
      // is skipped on the next line and then called once on the retry branch.
      result = result && StartEnsureBookmarksJob();

      result = result && StartHookMonitorContextThread();
      if (!result)
      {
        // Hook is not started.  Let's give it another go.
        _logger.Info("Attempting to start the OS monitor hook for the 2nd time...");
        // Reached either because the first hook start failed or because the bookmark job failed.
        // In both cases the hook is started directly.
        result = StartHookMonitorContextThread();
      }
      if (!result)
      {
        _logger.Info("Unable to start the OS monitor hook, exiting.");
        return;
      }

      // The keep-alive job and hub handlers are set up only after the hook has started.
      // SetUpSignalR only attaches handlers; the listener itself starts in
      // Current_LoggedInStatusChanged.
      result = result && StartMessagingHubKeepAliveJob();

      result = result && SetUpSignalR();
    }


    /// <summary>
    /// Stops script threads first, then the hook loop, then the scheduler, then the hub. An
    /// exception at any step skips the remaining steps and is logged.
    /// </summary>
    public void OnStop()
    {
      _logger.Info("Stopping Desktop Agent.", LoggerMessageCode.Stopping);
      try
      {
        if (!StopRunningScriptsThread())
        {
          _logger.Error("Error stopping Desktop Agent.  Could not stop running scripts.");
        }

        if (!StopHookMonitorContextThread())
        {
          _logger.Error("Error stopping Desktop Agent.  Could not stop the OS monitor hook.");
        }

        // Shutdown(true) waits for jobs that are running to finish, so a login or keep-alive run
        // completes before the hub is stopped.
        StopScheduledJobs();

        MessagingHubListener.Current.Stop();

        _logger.Info("Stopped Desktop Agent.", LoggerMessageCode.Stopping);
      }
      catch (Exception e)
      {
        _logger.Error(e, LoggerMessageCode.Stopped);
      }
    }


    private void InitialiseJobScheduler()
    {
      // Once Start is called, triggers begin to fire, so a job scheduled later with StartNow can
      // run at once on a Quartz worker thread.
      _quartzScheduler = StdSchedulerFactory.GetDefaultScheduler();
      _quartzScheduler.Start();
    }


    /// <summary>
    /// Returns false on any scheduling exception. Calling it a second time on the same scheduler
    /// would fail, because a job named IdentityLoginUserJob would already exist.
    /// </summary>
    private bool StartLoginUserJob()
    {
      _logger.Trace("Defining Login User Job.");
      try
      {
        // Define the login user job.
        IJobDetail alertJobDetail = JobBuilder
                .Create<LoginUserJob>()
                .WithIdentity(IdentityLoginUserJob)
                .Build();


        // Define the frequency of running the job.
        ITrigger sendJobTrigger = TriggerBuilder.Create()
                .WithIdentity(IdentityTriggerLoginUserJob)
                .StartNow()
                .WithSimpleSchedule(x => x
                    .WithIntervalInMinutes(InitialIntervalLoginUserJobMinutes)
                    .RepeatForever())
                .Build();

        // Get going!
        _quartzScheduler.ScheduleJob(alertJobDetail, sendJobTrigger);
      }
      catch (Exception e)
      {
        _logger.Error("Could not schedule Login User Job.", LoggerMessageCode.SchedulerError);
        _logger.Error(e, LoggerMessageCode.SchedulerError);
        return false;
      }

      return true;
    }


    /// <summary>
    /// Fires now and then every IntervalMessagingHubKeepAliveJob seconds. As in the other job
    /// methods, a scheduling exception is logged and reported as false.
    /// </summary>
    private bool StartMessagingHubKeepAliveJob()
    {
      _logger.Trace("Defining Messaging Hub Keep Alive job.");

      try
      {
        // Define the messaging hub keep alive job.
        IJobDetail alertJobDetail = JobBuilder
                .Create<MessagingHubKeepAliveJob>()
                .WithIdentity(IdentityMessagingHubKeepAliveJob)
                .Build();


        // Define the frequency of running the job.
        ITrigger sendJobTrigger = TriggerBuilder.Create()
                .WithIdentity(IdentityTriggerMessagingHubKeepAlive)
                .StartNow()
                .WithSimpleSchedule(x => x
                    .WithIntervalInSeconds(IntervalMessagingHubKeepAliveJob)
                    .RepeatForever())
                .Build();


        _quartzScheduler.ScheduleJob(alertJobDetail, sendJobTrigger);
      }
      catch (Exception e)
      {
        _logger.Error("Could not schedule Messaging Hub Keep Alive Job.", LoggerMessageCode.SchedulerError);
        _logger.Error(e, LoggerMessageCode.SchedulerError);
        return false;
      }

      return true;
    }


    /// <summary>
    /// Unlike the other jobs, the first run is delayed. For example, scheduling at 12:00:00 UTC
    /// gives runs at 12:00:30, 12:01:00 and so on.
    /// </summary>
    private bool StartEnsureBookmarksJob()
    {
      _logger.Trace("Defining Ensure Bookmarks Job.");

      try
      {
        // Define the ensure bookmarks job.
        IJobDetail alertJobDetail = JobBuilder
                .Create<EnsureBookmarksJob>()
                .WithIdentity(IdentityEnsureBookmarksJob)
                .Build();


        // Define the frequency of running the job.
        ITrigger sendJobTrigger = TriggerBuilder.Create()
                .WithIdentity(IdentityTriggerEnsureBookmarksJob)
                .StartAt(DateTime.UtcNow.AddSeconds(IntervalEnsureBookmarksJob))
                .WithSimpleSchedule(o => o
                    .WithIntervalInSeconds(IntervalEnsureBookmarksJob)
                    .RepeatForever())
                .Build();


        _quartzScheduler.ScheduleJob(alertJobDetail, sendJobTrigger);
      }
      catch (Exception e)
      {
        _logger.Error("Could not schedule Ensure Bookmarks Job.", LoggerMessageCode.SchedulerError);
        _logger.Error(e, LoggerMessageCode.SchedulerError);
        return false;
      }

      return true;
    }


    /// <summary>
    /// PauseAll stops triggers from firing without removing the jobs, so ResumeScheduledJobs can
    /// restart them.
    /// </summary>
    private void PauseScheduledJobs()
    {
      _logger.Trace("Pausing scheduled jobs.");
      _quartzScheduler.PauseAll();
    }


    private void StopScheduledJobs()
    {
      _logger.Trace("Stopping job scheduler.");
      _quartzScheduler.Shutdown(true);
    }


    private void ResumeScheduledJobs()
    {
      _logger.Trace("Resuming scheduled jobs.");
      _quartzScheduler.ResumeAll();
    }


    /// <summary>
    /// Always returns true. Handlers are added, not replaced, so each call adds another
    /// subscription to the shared listener.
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
    /// Takes the same lock the login job uses, so a hub login and a scheduled login cannot both set
    /// state. If a user is already logged in, the hub result is dropped.
    /// </summary>
    private void OnLoginFromWebAppSession(object sender, LoginResult3 loginResult)
    {
      lock (LoginUserJob.LogInLock)
      {
        // Only do something if we're not already logged in.
        if (!ApplicationState.LoggedIn)
        {
          ApplicationState.Current.UserContext.LoginResult = loginResult;
          ApplicationState.LoggedIn = true;

          ApplicationState.Current.RaiseLoggedInStatusChanged();
        }
      }
    }


    /// <summary>
    /// Besides clearing the login, it resets the API client to WebAppUri and turns off local cache
    /// mode before announcing the change.
    /// </summary>
    private void OnLogout(object sender, EventArgs args)
    {
      lock (LoginUserJob.LogInLock)
      {
        // Only do something if we're logged in.
        if (ApplicationState.LoggedIn)
        {
          ApplicationState.Current.UserContext.LoginResult = null;
          ApplicationState.LoggedIn = false;

          GlobalState.Instance.ApiClient2.SetUri(GlobalState.Instance.WebAppUri, false);

          GlobalState.Instance.RunningInLocalCacheMode = false;

          ApplicationState.Current.RaiseLoggedInStatusChanged();
        }
      }
    }


    /// <summary>
    /// Asks the server whether the stored session is still valid. If the call is not successful, it
    /// logs out and replaces the login trigger with a fresh one that starts now, so login attempts
    /// restart at the initial interval.
    /// </summary>
    private async void OnReconnected(object sender, EventArgs args)
    {
      RequestMessageBaseParametersV3 parameters = new RequestMessageBaseParametersV3
      {
        SessionIdentifier = ApplicationState.Current.UserContext.LoginResult3.SessionIdentifier,
        SystemUserIdentifier = ApplicationState.Current.UserContext.LoginResult3.SystemUserIdentifier,
        UserSessionId = ApplicationState.Current.UserContext.LoginResult3.UserSessionId
      };

      ApiBaseResponse<SystemUserIdentityModel> systemUserIdentityModelResponse =
          await GlobalState.Instance.ApiClient2.FetchAsync<RequestMessageBaseParametersV3, ApiBaseResponse<SystemUserIdentityModel>>
                                                            ("/api/v3/SystemUser/GetLoggedInSystemUserIdentity", parameters).
          ConfigureAwait(false);

      if (systemUserIdentityModelResponse.Successful)
      {
        _logger.Trace("The session is still current.");
      }
      else
      {
        OnLogout(sender, args);
        TriggerKey triggerKey = new TriggerKey(IdentityTriggerLoginUserJob);
        ITrigger sendJobTrigger = TriggerBuilder
                                        .Create()
                                        .WithIdentity(triggerKey)
                                        .StartNow()
                                        .WithSimpleSchedule(x => x
                                            .WithIntervalInMinutes(InitialIntervalLoginUserJobMinutes)
                                            .RepeatForever())
                                        .Build();

        _quartzScheduler.RescheduleJob(triggerKey, sendJobTrigger);
      }
    }


    /// <summary>
    /// The lock on the bookmark collection keeps bookmark setup and teardown from overlapping with
    /// other holders of that lock.
    /// </summary>
    private void Current_LoggedInStatusChanged(object sender, EventArgs e)
    {
      // Use the lock here to _ensure_ we don't suffer a race condition on the
      // initialisation of the bookmarks and the starting of the signalR listener
      // with the login user job.  Hence the bookmarks initialisation will be
      // initialised ready for signalR to use as it starts before the login
      // user job kicks in again.
      lock (GlobalState.Instance.Bookmarks)
      {
        // The console text is based on LoginResult.Successful, while the branch below uses
        // ApplicationState.LoggedIn, so the two can disagree.
        Console.WriteLine("Login status changed to "
                          + (ApplicationState.Current.UserContext.LoginResult != null
                             && ApplicationState.Current.UserContext.LoginResult.Successful
                                ? "logged in"
                                : "logged out")
                          + ".");

        if (ApplicationState.LoggedIn)
        {
          // In local cache mode the hub listener is not started, but bookmarks are still
          // initialised.
          if (GlobalState.Instance.RunningInLocalCacheMode)
          {
            _logger.Trace("User status changed to logged in, so initialising the bookmarks list but not starting SignalR.");
          }
          else
          {
            _logger.Trace("User status changed to logged in, so initialising the bookmarks list and starting SignalR.");
            MessagingHubListener.Current.Start();
          }

          // Initialise the bookmarks and wait for completion.
          InitialiseBookmarks(ApplicationState.Current.UserContext.LoginResult3).Wait();
        }
        else
        {
          // A null connection is taken to mean the listener never started, so Stop is skipped.
          if (MessagingHubListener.Current.MessagingHubConnection == null)
          {
            _logger.Trace("User status changed to logged out, so clearing the bookmarks list.");
          }
          else
          {
            _logger.Trace("User status changed to logged out, so clearing the bookmarks list and stopping SignalR.");
            MessagingHubListener.Current.Stop();
          }

          GlobalState.Instance.Bookmarks.Clear();
        }
      }
    }


    /// <summary>
    /// Decodes the Base64 fields before calling Initialise. A null EncryptedPrivateKey or
    /// ClearPersonKeyKey is passed on as null, but OrganisationPublicRsaKey has no null check, so
    /// Convert.FromBase64String throws on null.
    /// </summary>
    private async Task<bool> InitialiseBookmarks(LoginResult3 loginResult)
    {
      string orgPrivateKey = Encoding.UTF8.GetString(Convert.FromBase64String(loginResult.OrganisationPublicRsaKey));

      IdentificationBundle bundle = new IdentificationBundle(
                                            loginResult.User.AccountId,
                                            loginResult.User.EncryptedPrivateKey != null ? Convert.FromBase64String(loginResult.User.EncryptedPrivateKey) : null,
                                            loginResult.EncryptionVersion,
                                            loginResult.OrganisationPartyId,
                                            orgPrivateKey,
                                            loginResult.OrganisationPrivateRsaKey,
                                            loginResult.User.PartyId,
                                            loginResult.UserName,
                                            loginResult.SessionIdentifier,
                                            loginResult.SystemUserIdentifier,
                                            loginResult.UserSessionId);

      return await GlobalState.Instance.Bookmarks.Initialise(
                                bundle,
                                loginResult.ClearPersonKeyKey != null ? Convert.FromBase64String(loginResult.ClearPersonKeyKey) : null).
                            ConfigureAwait(false);
    }



    /// <summary>
    /// Unlike OnLogout, it does not check LoggedIn first, so the reset and the status-change
    /// notification happen even when no one is logged in.
    /// </summary>
    private void OnUserDisabled(object sender, string message)
    {
      _logger.Trace("User's account has been disabled: " + message, LoggerMessageCode.ReceivedUserDisabledAlert);

      lock (LoginUserJob.LogInLock)
      {
        ApplicationState.Current.UserContext.LoginResult = null;
        ApplicationState.LoggedIn = false;

        GlobalState.Instance.ApiClient2.SetUri(GlobalState.Instance.WebAppUri, false);

        GlobalState.Instance.RunningInLocalCacheMode = false;

        ApplicationState.Current.RaiseLoggedInStatusChanged();
      }
    }


    private void OnLaunchBookmark(object Sender, int bookmarkId)
    {
      _logger.Info($"Desktop Agent notified to launch bookmark {bookmarkId}.");

      // The bookmark id from the hub is passed through unchecked.
      BookmarkDslBroker.StartBookmarkWithId(bookmarkId);
    }


    private void BrowserExtensionPageLoaded(object Sender, BrowserContentScriptUserAgentDetails userAgentDetails)
    {
    }




    /// <summary>
    /// Starts the hook thread and blocks until it sets the shared event. Wait has no timeout, so if
    /// the event is never set, this call never returns.
    /// </summary>
    private bool StartHookMonitorContextThread()
    {
      _logger.Trace("Starting Hook Monitor thread.");

      // The using block disposes the event when the block ends, after the wait and the setup
      // below.
      using (ManualResetEventSlim mres = _hookMonitorStart = new ManualResetEventSlim())
      {
        _winHookContextThread = new Thread(WinHookContextMain);
        // SetApartmentState must be called before Start, otherwise it throws.
        _winHookContextThread.SetApartmentState(ApartmentState.STA);

        _winHookContextThread.Start();

        _logger.Trace("Waiting for monitor thread to signal start.");
        _hookMonitorStart.Wait();
        _logger.Trace("Monitor thread start signal received.");

        if (_winHookApplicationContext == null)
        {
          _logger.Error("Win hook context is null, cannot continue.");
          return false;
        }
        // The handler is attached before the Start command is sent.
        _winHookApplicationContext.OnWinHookEvent += _hookedEventResponder.HookManager_WinHookEvent;

        _winHookApplicationContext.Command = AgentServiceCommand.Start;
      }

      return true;
    }


    [STAThread]
    private void WinHookContextMain()
    {
      _logger.Trace("Hook Monitor thread started.");

      // The context is built with the shared event, stored in the field, and then pumped by
      // Application.Run on this thread until its loop ends. Only then is the exit trace written.
      Application.Run(_winHookApplicationContext = new WinHookApplicationContext(_hookMonitorStart));

      _logger.Trace("Hook Monitor thread exiting.");
    }


    /// <summary>
    /// Only sets the Stop command. It does not wait for the thread to end, and it returns true in
    /// both branches.
    /// </summary>
    private bool StopHookMonitorContextThread()
    {
      _logger.Trace("Stopping Hook Monitor thread.");

      if (_winHookContextThread.IsAlive && _winHookApplicationContext != null)
      {
        _winHookApplicationContext.Command = AgentServiceCommand.Stop;
      }
      else
      {
        _logger.Error("Hook monitor thread prematurely stopped or application context unexpectedly null.");
      }

      return true;
    }


    private bool StopRunningScriptsThread()
    {
      _logger.Trace("Stopping running scripts threads.");

      try
      {
        // The null-conditional chain skips the loop when the global state, the dictionary or its
        // keys are null.
        if (GlobalState.Instance?.ExecutingScriptThreadContexts?.Keys != null)
        {
          foreach (ExecutingScriptThreadContext context in GlobalState.Instance.ExecutingScriptThreadContexts.Keys)
          {
            // Only threads that are still alive get StopEventLoop. An exception inside the loop
            // stops all further contexts from being processed and is logged at Info.
            if (context.ScriptRunThread?.IsAlive == true)
            {
              context.StopEventLoop();
            }
          }
        }
      }
      catch (Exception e)
      {
        _logger.Info(e, "Error killing scripts.");
      }


      // Also sends the Stop command to the hook context, so in OnStop the command is set here and
      // again in StopHookMonitorContextThread.
      if (_winHookContextThread.IsAlive && _winHookApplicationContext != null)
      {
        _winHookApplicationContext.Command = AgentServiceCommand.Stop;
      }
      else
      {
        _logger.Error("Hook monitor thread prematurely stopped or application context unexpectedly null.");
      }

      return true;
    }


    /// <summary>
    /// Static, so it is initialised before the constructor runs, even though it is declared last,
    /// and it is shared by every instance.
    /// </summary>
    private static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

  }
}
