/*
 * Runs domain-user login on a Quartz schedule and adjusts its own trigger interval. When no one is
 * logged in and no SSO second factor is pending, Execute blocks on DoAdLogin. That method probes
 * the web app API and then tries either SAML SSO login online or login against a cached ADC URL
 * stored in a local JSON file. Both paths end in ContinueLogIn, which under LogInLock writes the
 * result into the shared ApplicationState and either marks the user logged in or flags a pending
 * second factor and opens the browser. When logged in through the local cache, each run re-probes
 * the API and switches back to online login once it answers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.ActiveDirectory.Dto;
using CalmeMex.Model.Common.Extensions;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Windows.Native;
using CalmeMex.Windows.Native.Helpers;
using Newtonsoft.Json;
using Quartz;

namespace CalmeMex.DesktopAgent.SystrayApp.Jobs;

/// <summary>
/// Job that executes domain user login.
/// Authenticates the discovered domain user online via SAML SSO, or against the cached connector when the API is unreachable,
/// backing off between failed attempts. While running in local cache mode it switches back to online login once the API is reachable.
/// </summary>
[DisallowConcurrentExecution]
public class LoginUserJob : IJob
{
    /// <summary>
    /// Guards ContinueLogIn's check of the login flags and the write of the result, so two
    /// completions cannot both store a result. It is public, so other code can take the same lock.
    /// </summary>
    public static readonly object LogInLock = new object();

    private static readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

    /// <summary>
    /// Flag to track if this is the first login attempt after application start.
    /// Used to keep the initial interval after the first attempt.
    /// </summary>
    private static bool _startingFromScratch = true;

    public const string Identity = "LoginUser";

    /// <summary>
    /// Reset value for the login trigger's repeat interval, and the interval DiscoverUserJob uses
    /// when it first activates this job's trigger.
    /// </summary>
    public const int InitialIntervalLoginUserJobMinutes = 1;

    /// <summary>
    /// Cap for the backoff. Repeated failures step the interval 1, 2, 4, 8, 16, 32, then 60 and
    /// stay there, because 64 is clamped to 60.
    /// </summary>
    public const int MaxIntervalLoginUserJobMinutes = 60;

    /// <summary>
    /// Key of this job's trigger. DiscoverUserJob reschedules under this key, and Execute reuses
    /// the same key when it changes the interval.
    /// </summary>
    public const string TriggerIdentity = "LoginUserTrigger";

    /// <summary>
    /// Kept in a CalmeMex subfolder of the LocalLow folder. The file holds a single key whose value
    /// is the last ADC URL returned by SAML SSO login.
    /// </summary>
    private const string LocalStorageFilename = "LocalStorage.json";
    
    /// <summary>
    /// Handles four cases in order: not logged in with no pending second factor (attempt login and
    /// adjust backoff), logged in through the local cache (probe the API and maybe switch to
    /// online), logged in online (nothing to do), and second factor pending (wait).
    /// </summary>
    public Task Execute(IJobExecutionContext context)
    {
        // No login attempt is made while a second-factor prompt is pending, so the browser flow
        // started by ContinueLogIn is not repeated on every run.
        if (!Model.Common.DesktopClient.ApplicationState.LoggedIn &&
            !Model.Common.DesktopClient.ApplicationState.SingleSignOnSecondFactorRequired)
        {
            _logger.Info("=== Login Job Executing at " + DateTime.Now.ToLongTimeString() + " ===");
            _logger.Debug($"Current state - LoggedIn: {Model.Common.DesktopClient.ApplicationState.LoggedIn}, SSO 2FA Required: {Model.Common.DesktopClient.ApplicationState.SingleSignOnSecondFactorRequired}");

            // Blocks the Quartz worker thread until the whole attempt finishes.
            // DisallowConcurrentExecution keeps a slow attempt from overlapping the next scheduled
            // run.
            bool loggedIn = DoAdLogin()
                .Result;

            if (loggedIn)
            {
                _logger.Info("Authentication successful. User is now logged in.");
            }
            else
            {
                _logger.Warn("Authentication failed. User is not logged in.");
            }

            // Triggers for this job are built with simple schedules, here and in DiscoverUserJob,
            // so the cast exposes the current repeat interval.
            ISimpleTrigger trigger = context.Trigger as ISimpleTrigger;
            // Truncated to whole minutes. For example, a 1-minute interval yields 1, which is then
            // compared with the replacement value.
            int currentScheduledInterval = (int)trigger.RepeatInterval.TotalMinutes;
            int replacementIntervalMinutes;

            // The first attempt after start keeps the initial interval even if it fails. Later
            // failures double the interval, so 1 becomes 2, and 32 becomes min(64, 60) = 60. Any
            // success resets the interval to 1.
            if (loggedIn || _startingFromScratch)
            {
                // If logged in or app just started, reset to default interval
                replacementIntervalMinutes = InitialIntervalLoginUserJobMinutes;
            }
            else
            {
                // Exponential backoff - double the interval, capped at maximum
                replacementIntervalMinutes = Math.Min(currentScheduledInterval * 2, MaxIntervalLoginUserJobMinutes);
            }

            // Reschedule the job if interval needs to change
            if (currentScheduledInterval != replacementIntervalMinutes)
            {
                // Calculate next fire time
                DateTime previousScheduledTime = context.ScheduledFireTimeUtc.HasValue 
                    ? context.ScheduledFireTimeUtc.Value.UtcDateTime 
                    : DateTime.UtcNow;
                    
                // The next run is anchored to this run's scheduled fire time, falling back to now
                // if there is none. For example, a run scheduled at 10:00 with a new interval of 4
                // minutes next fires at 10:04, not 4 minutes after the slow login finished.
                ITrigger jobTrigger = TriggerBuilder.Create()
                    .WithIdentity(trigger.Key)
                    .StartAt(previousScheduledTime + TimeSpan.FromMinutes(replacementIntervalMinutes))
                    .WithSimpleSchedule(x =>
                                        {
                                            // RepeatForever keeps the new interval until a later
                                            // run changes it again.
                                            x.WithIntervalInMinutes(replacementIntervalMinutes)
                                             .RepeatForever();
                                        })
                    .Build();

                // Replaces the trigger under the same key, so the job always has a single trigger.
                context.Scheduler.RescheduleJob(trigger.Key, jobTrigger);
                _logger.Info($"Login job rescheduled: Next attempt in {replacementIntervalMinutes} minute{(replacementIntervalMinutes == 1 ? "" : "s")} " +
                            $"(changed from {currentScheduledInterval} minute{(currentScheduledInterval == 1 ? "" : "s")})");
            }
            else
            {
                _logger.Debug($"Login job schedule unchanged: Every {currentScheduledInterval} minute{(currentScheduledInterval == 1 ? "" : "s")}");
            }

            // Cleared only after a full attempt, so only the first failure since start skips the
            // backoff.
            _startingFromScratch = false;
        }
        else if (Model.Common.DesktopClient.ApplicationState.LoggedIn && GlobalState.Instance.RunningInLocalCacheMode)
        {
            // Attempt to fall back to Online mode if Local Cache mode is selected
            _logger.Trace("User is logged in via local cache mode, checking if API is back online...");
            
            // Rediscovers the domain user, because the API probe below needs the user GUID as its
            // payload.
            AdLoginParameters userCredentials = ActiveDirectory.Authentication.DetermineParameters();

            if (userCredentials != null)
            {
                _logger.Debug($"Checking CalmeMex API availability for user: {userCredentials.CalmeMexUsername}");
                
                // Uses a fresh client aimed at WebAppUri. The shared ApiClient2 still points at
                // the ADC URL set by TryOfflineCacheLogin, so probing through it would not reach
                // the web app.
                ApiBaseResponse<AdDirectoryModel> getWhitelableDomainResult = GetWhitelabelDomain(new ApiClient2(GlobalState.Instance.WebAppUri, false), userCredentials.UserGuid)
                    .Result;
                    
                // Stored globally so other code can read the latest availability result.
                GlobalState.Instance.CalmeMexApiOnline = getWhitelableDomainResult.Successful;
                
                if (GlobalState.Instance.CalmeMexApiOnline)
                {
                    _logger.Info("CalmeMex API is now reachable. Switching from local cache mode to online authentication.");
                    
                    // LoggedIn must be cleared first; otherwise ContinueLogIn's guard would
                    // discard the online result. If the online login then fails, LoggedIn stays
                    // false and the next run takes the full DoAdLogin path.
                    Model.Common.DesktopClient.ApplicationState.LoggedIn = false;
                    // Points the shared client back at the web app and leaves cache mode, matching
                    // the state a normal online login expects.
                    GlobalState.Instance.ApiClient2.SetUri(GlobalState.Instance.WebAppUri, false);
                    GlobalState.Instance.RunningInLocalCacheMode = false;
                    
                    ActiveDirectory.Authentication authentication = new ActiveDirectory.Authentication(GlobalState.Instance.ApiClient2, _logger);
                    // TryOnlineLogin catches all exceptions itself, so the Wait here only blocks;
                    // a failure just leaves LoggedIn false.
                    TryOnlineLogin(authentication)
                        .Wait();
                }
                else
                {
                    _logger.Trace("CalmeMex API still unreachable, remaining in local cache mode");
                }
            }
            else
            {
                _logger.Warn("Unable to determine AD login parameters while in local cache mode");
            }
        }
        else if (Model.Common.DesktopClient.ApplicationState.LoggedIn)
        {
            _logger.Trace("User already logged in, skipping authentication");
        }
        else if (Model.Common.DesktopClient.ApplicationState.SingleSignOnSecondFactorRequired)
        {
            _logger.Trace("SSO second factor required, waiting for user interaction");
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns null if the file is missing, cannot be parsed, or lacks the key. A file that fails
    /// to parse is deleted so later runs do not keep failing on it. The outer catch covers path
    /// lookup, read and delete errors.
    /// </summary>
    private static string LoadAdcUrlFromStorage()
    {
        string adcUrl = null;

        try
        {
            string cacheFilePath = CalmeMex.Windows.Native.Win32.Win32Helper.GetLocalLowFolderPath() + "\\CalmeMex";
            string cacheFileOnDiskPath = cacheFilePath + "\\" + LocalStorageFilename;

            if (File.Exists(cacheFileOnDiskPath))
            {
                string jsonFromFile = File.ReadAllText(cacheFileOnDiskPath);
                
                try
                {
                    Dictionary<string, string> dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonFromFile);
                    // The dictionary is null when the file holds JSON null. TryGetValue leaves
                    // adcUrl null when the key is absent.
                    dictionary?.TryGetValue("LocalActiveDirectoryConnectorUrl", out adcUrl);
                }
                catch
                {
                    File.Delete(cacheFileOnDiskPath);
                    _logger.Warn("Unable to read and parse the local storage file, so it was deleted.");
                }
            }
        }
        catch
        {
            _logger.Warn("Unable to load from the local storage file.");
        }

        return adcUrl;
    }
    
    /// <summary>
    /// Overwrites the whole file with a one-key dictionary. CreateDirectory does nothing when the
    /// folder already exists. Write errors are only logged, so login continues either way.
    /// </summary>
    private static void SaveAdcUrlToStorage(string adcUrl)
    {
        try
        {
            string cacheFilePath = CalmeMex.Windows.Native.Win32.Win32Helper.GetLocalLowFolderPath() + "\\CalmeMex";
            string cacheFileOnDiskPath = cacheFilePath + "\\" + LocalStorageFilename;
            
            Directory.CreateDirectory(cacheFilePath);
            
            Dictionary<string, string> dictionary = new Dictionary<string, string>
                                                    {
                                                        { "LocalActiveDirectoryConnectorUrl", adcUrl }
                                                    };

            string jsonToFile = JsonConvert.SerializeObject(dictionary);
            File.WriteAllText(cacheFileOnDiskPath, jsonToFile);
        }
        catch
        {
            _logger.Warn("Unable to save to the local storage file.");
        }
    }
    
    /// <summary>
    /// Used as the availability probe: Successful decides online versus offline mode, and the
    /// payload may carry the account's whitelabel domain. The callers pass the discovered user GUID
    /// as the external identifier.
    /// </summary>
    private static Task<ApiBaseResponse<AdDirectoryModel>> GetWhitelabelDomain(IApiClient2 apiClient2,
                                                                          string externalIdentifier) =>
        apiClient2.FetchAsync<RequestMessageBaseParametersV3T<string>, ApiBaseResponse<AdDirectoryModel>>(
            "/api/v3/SystemUser/GetUserAgentFromExternalIdentifier",
            new RequestMessageBaseParametersV3T<string>
            {
                Payload = externalIdentifier,
                UseHMAC = false
            });

    /// <summary>
    /// Bounds SAML SSO with a 30-second timeout. A timeout or any other exception leaves LoggedIn
    /// false and stores no result.
    /// </summary>
    private static async Task TryOnlineLogin(ActiveDirectory.Authentication authentication)
    {
        _logger.Info("=== Attempting Online SAML SSO Login ===");

        try
        {
            _logger.Debug($"Starting SAML SSO authentication with timeout of {30} seconds");
            
            (LoginResult3 loginResult3, Uri adcUri) = await authentication.LogInViaSamlSso()
                .TimeoutAfter(TimeSpan.FromSeconds(30));

            if (loginResult3 != null)
            {
                _logger.Info($"SAML SSO authentication completed. Success: {loginResult3.Successful}");
                if (loginResult3.Successful)
                {
                    _logger.Debug($"User: {loginResult3.UserName}, " +
                                 $"SystemUserIdentifier: {loginResult3.SystemUserIdentifier}");
                }
                else
                {
                    _logger.Warn($"SAML SSO authentication failed: {loginResult3}");
                }
            }
            else
            {
                _logger.Error("SAML SSO authentication returned null result");
            }

            if (adcUri != null)
            {
                _logger.Info($"ADC URL discovered: {adcUri}");
                // Saved whenever the SSO call returns a URL, even if login was unsuccessful, so
                // the offline branch of DoAdLogin has a target when the API is later unreachable.
                SaveAdcUrlToStorage(adcUri.ToString());
            }
            else
            {
                _logger.Debug("No ADC URL returned from SAML SSO authentication");
            }
            
            // A null result is passed through as well. ContinueLogIn returns early for it without
            // touching state.
            ContinueLogIn(loginResult3);
        }
        catch (TimeoutException)
        {
            _logger.Error($"SAML SSO authentication timed out after {30} seconds");
            Model.Common.DesktopClient.ApplicationState.LoggedIn = false;
        }
        catch (Exception e)
        {
            _logger.Error("SAML SSO authentication failed with exception: " + e.Message);
            _logger.Error(e.InnerException != null ? e.InnerException : e, nameof(TryOnlineLogin));
            Model.Common.DesktopClient.ApplicationState.LoggedIn = false;
        }
    }

    /// <summary>
    /// Authenticates through a separate client aimed at the cached ADC URL. Only a successful
    /// result repoints the shared client and enables cache mode.
    /// </summary>
    private static async Task TryOfflineCacheLogin(ActiveDirectory.Authentication authentication, Uri adcUri)
    {
        _logger.Info($"=== Attempting Offline Cache Login via ADC: {adcUri} ===");
        
        try
        {
            _logger.Debug("Starting local cache authentication...");
            LoginResult3 loginResult3 = await authentication.LogInViaLocalCache(new ApiClient2(adcUri, true))
                .ConfigureAwait(false);

            if (loginResult3 != null && loginResult3.Successful)
            {
                // Both settings are made before ContinueLogIn sets LoggedIn, which is the
                // combination that Execute's local-cache branch checks on later runs.
                GlobalState.Instance.ApiClient2.SetUri(adcUri, true);
                GlobalState.Instance.RunningInLocalCacheMode = true;
                
                _logger.Info($"Local cache authentication successful. Running in local cache mode with ADC at {adcUri}");
                _logger.Debug($"User: {loginResult3.UserName}");
            }
            else if (loginResult3 != null)
            {
                _logger.Warn($"Local cache authentication failed: {loginResult3}");
            }
            else
            {
                _logger.Error("Local cache authentication returned null result");
            }

            ContinueLogIn(loginResult3);
        }
        catch (TimeoutException)
        {
            _logger.Error("Local cache authentication timed out");
            Model.Common.DesktopClient.ApplicationState.LoggedIn = false;
        }
        catch (Exception e)
        {
            _logger.Error("Local cache authentication failed with exception: " + e.Message);
            _logger.Error(e.InnerException != null ? e.InnerException : e, nameof(TryOfflineCacheLogin));
            Model.Common.DesktopClient.ApplicationState.LoggedIn = false;
        }
    }

    /// <summary>
    /// Single place that commits a login result to ApplicationState. It is called after both online
    /// and cache attempts.
    /// </summary>
    private static void ContinueLogIn(LoginResult3 loginResult3)
    {
        if (loginResult3 == null)
        {
            _logger.Warn("ContinueLogIn called with null login result");
            return;
        }

        lock (LogInLock)
        {
            _logger.Debug("Entering ContinueLogIn with lock acquired");
            
            // If another path already logged in or flagged a second factor, this result is dropped
            // rather than overwriting the stored one.
            if (!Model.Common.DesktopClient.ApplicationState.LoggedIn &&
                !Model.Common.DesktopClient.ApplicationState.SingleSignOnSecondFactorRequired)
            {
                Model.Common.DesktopClient.ApplicationState.Current.UserContext.LoginResult = loginResult3;

                // LoggedIn is derived from the stored result, so an unsuccessful result explicitly
                // sets it to false.
                Model.Common.DesktopClient.ApplicationState.LoggedIn =
                    Model.Common.DesktopClient.ApplicationState.Current.UserContext.LoginResult != null &&
                    Model.Common.DesktopClient.ApplicationState.Current.UserContext.LoginResult.Successful;

                if (Model.Common.DesktopClient.ApplicationState.LoggedIn)
                {
                    _logger.Info("User login finalized successfully. User: " + loginResult3.UserName);
                    // Raised only on success, so listeners see the change only when the user is
                    // actually logged in.
                    Model.Common.DesktopClient.ApplicationState.Current.RaiseLoggedInStatusChanged();
                }
                else if (Model.Common.DesktopClient.ApplicationState.Current.UserContext.LoginResult != null &&
                         Model.Common.DesktopClient.ApplicationState.Current.UserContext.LoginResult
                                                     .SingleSignOnSecondFactorRequired)
                {
                    _logger.Info("SSO second factor authentication required, opening browser for user interaction");
                    // Setting this flag stops Execute from starting further login attempts.
                    Model.Common.DesktopClient.ApplicationState.SingleSignOnSecondFactorRequired = true;
                    
                    // The browser is started with no arguments. If no path is found, the user is
                    // asked through a notification to open one.
                    string defaultBrowserPath = BrowserHelper.GetDefaultBrowserPath();

                    if (string.IsNullOrWhiteSpace(defaultBrowserPath))
                    {
                        _logger.Warn("No default browser configured on this system");
                        Controls.AgentUiApplicationContext
                                .Current
                                .ShowInfoNotificationMessage("Default browser not set",
                                                             "Please launch your preferred browser.");
                    }
                    else
                    {
                        try
                        {
                            _logger.Debug($"Launching default browser: {defaultBrowserPath}");
                            // Starts the browser executable directly. Launch errors are caught and
                            // shown as an error notification instead of failing the login.
                            System.Diagnostics.Process.Start(defaultBrowserPath);
                        }
                        catch (Exception e)
                        {
                            _logger.Error("Failed to launch default browser: " + e.Message);
                            _logger.Error(e, "Error starting browser.");
                            Controls.AgentUiApplicationContext
                                    .Current
                                    .ShowErrorNotificationMessage("Cannot launch default browser",
                                                                  "Please launch your preferred browser.");
                        }
                    }
                }
                else
                {
                    _logger.Debug("Login did not complete successfully and second factor not required");
                }
            }
            else
            {
                _logger.Debug($"Login continuation skipped - Already logged in: {Model.Common.DesktopClient.ApplicationState.LoggedIn}, " +
                             $"SSO 2FA Required: {Model.Common.DesktopClient.ApplicationState.SingleSignOnSecondFactorRequired}");
            }
        }
    }

    /// <summary>
    /// Returns the global LoggedIn flag after the attempt rather than a value specific to this
    /// attempt. If no domain user is found, nothing is tried and the current flag is returned.
    /// </summary>
    public static async Task<bool> DoAdLogin()
    {
        _logger.Info("=== Starting Active Directory / ADC Authentication Process ===");
        
        AdLoginParameters userDiscovery = ActiveDirectory.Authentication.DetermineParameters();
        
        if (userDiscovery != null)
        {
            _logger.Info($"AD login parameters determined - Username: {userDiscovery.CalmeMexUsername}, GUID: {userDiscovery.UserGuid}");
            
            // Built with the shared client, so online login goes through GlobalState's client
            // while the probe below uses its own.
            ActiveDirectory.Authentication authentication = new ActiveDirectory.Authentication(GlobalState.Instance.ApiClient2, _logger);
            
            _logger.Debug($"Checking CalmeMex API availability at: {GlobalState.Instance.WebAppUri}");
            
            // The probe always targets WebAppUri with a fresh client, whatever the shared client
            // currently points at.
            ApiBaseResponse<AdDirectoryModel> getWhitelableDomainResult = await GetWhitelabelDomain(new ApiClient2(GlobalState.Instance.WebAppUri, false), userDiscovery.UserGuid);
            GlobalState.Instance.CalmeMexApiOnline = getWhitelableDomainResult.Successful;

            if (GlobalState.Instance.CalmeMexApiOnline)
            {
                _logger.Info("CalmeMex API is reachable - proceeding with online authentication");

                string whitelabeledUrl = getWhitelableDomainResult.Payload?.AccountWhitelabelDomain;

                if (!string.IsNullOrWhiteSpace(whitelabeledUrl) && 
                    Uri.TryCreate($"{GlobalState.Instance.WebAppUri.Scheme}://{whitelabeledUrl}", UriKind.Absolute, out Uri whitelabeledUri))
                {
                    // Set only when the domain is present and forms a valid absolute URI.
                    // Otherwise any earlier value is left unchanged.
                    GlobalState.Instance.WhitelabelWebAppUrl = whitelabeledUri;
                    _logger.Info($"Custom whitelabel domain configured: {GlobalState.Instance.WhitelabelWebAppUrl}");
                }
                else
                {
                    _logger.Debug("No custom whitelabel domain, using default URL");
                }

                await TryOnlineLogin(authentication);
            }
            else
            {
                _logger.Warn("CalmeMex API is unreachable - attempting offline cache mode");
                
                string adcUrl = LoadAdcUrlFromStorage();

                // TryCreate returns false for null, so a missing or empty cache file ends in the
                // error log below with no login attempt.
                if (Uri.TryCreate(adcUrl, UriKind.Absolute, out Uri cachedAdcUri))
                {
                    _logger.Info($"Found cached ADC URL: {cachedAdcUri}");
                    await TryOfflineCacheLogin(authentication, cachedAdcUri);
                }
                else
                {
                    _logger.Error($"Cannot run in local cache mode - no valid ADC URL available. Cached value: '{adcUrl ?? "null"}'");
                }
            }
        }
        else
        {
            _logger.Warn("Unable to determine AD login parameters - user may not be on a domain or domain connection unavailable");
        }
        
        // The flag reflects whichever path ran, or its prior value if no path could be tried.
        _logger.Info($"=== Authentication Process Complete - Logged In: {Model.Common.DesktopClient.ApplicationState.LoggedIn} ===");
        return Model.Common.DesktopClient.ApplicationState.LoggedIn;
    }
}
