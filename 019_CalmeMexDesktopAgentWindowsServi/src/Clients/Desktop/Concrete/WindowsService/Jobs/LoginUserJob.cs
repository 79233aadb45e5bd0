/*
 * Runs a Quartz job that tries a SAML single sign-on login while the agent is neither logged in
 * nor waiting on a second factor, then adapts its own trigger interval to the outcome. Execute
 * holds LogInLock, starts DoAdLogin without awaiting it, and in a continuation reschedules the
 * same trigger key: 30 seconds after a success or the first run, otherwise double the current
 * interval up to 3840 seconds. DoAdLogin re-checks the shared ApplicationState flags under the
 * same lock before storing the result, so an earlier successful login is not overwritten. When the
 * server asks for a second factor, it sets a flag that stops further attempts and opens the
 * default browser.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

using CalmeMex.ActiveDirectory;
using CalmeMex.Logging;

using Quartz;

using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.Model.Common.Extensions;
using CalmeMex.Model.Common.PluginCore;
using CalmeMex.Windows.Native.Helpers;

namespace CalmeMex.DesktopAgent.WindowsService.Jobs
{


    public class LoginUserJob : IJob
    {

        /// <summary>
        /// Guards the check-then-set of the ApplicationState login flags in both Execute and
        /// DoAdLogin.
        /// </summary>
        public static readonly object LogInLock = new object();

        private static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        /// True until the first continuation completes, so the first outcome, success or failure,
        /// sets the interval to 30 seconds instead of doubling it.
        /// </summary>
        private static bool _startingFromScratch = true;

        public void Execute(IJobExecutionContext context)
        {

            lock (LogInLock)
            {
                if (!ApplicationState.LoggedIn && !ApplicationState.SingleSignOnSecondFactorRequired)
                {
                    _logger.Trace($"Logging in (at {DateTime.Now.ToLongTimeString()})...");
                    // The task is not awaited, so Execute returns and releases the lock at once,
                    // and the continuation runs when the login finishes.
                    var outcome = DoAdLogin().ContinueWith((t) =>
                    {
                        _logger.Trace($"Login was {(t.Result ? string.Empty : "not ")}successful.");
                        ISimpleTrigger trigger = context.Trigger as ISimpleTrigger;

                        var currentInterval = (int)trigger.RepeatInterval.TotalSeconds;
                        int replacementInterval;

                        if (t.Result || _startingFromScratch)
                        {
                            replacementInterval = 30;
                        }
                        else
                        {
                            // Backoff after repeated failures: 30, 60, 120, 240, 480, 960, 1920,
                            // then 3840, where it stays.
                            replacementInterval = Math.Min(currentInterval * 2, 3840);
                        }

                        // Rescheduling only on a change keeps a steady 30-second or capped trigger
                        // from being rebuilt on every fire.
                        if (currentInterval != replacementInterval)
                        {
                            // The new start is measured from this run's scheduled fire time, or
                            // from now if there is none; for example, a run scheduled at 10:00:00
                            // with a 60-second interval next fires at 10:01:00.
                            var lastFireTime = context.ScheduledFireTimeUtc.HasValue ? context.ScheduledFireTimeUtc.Value.UtcDateTime : DateTime.UtcNow;

                            var nextTimeToFire = lastFireTime + TimeSpan.FromSeconds(replacementInterval);

                            // Obtain the existing trigger's TriggerBuilder to
                            // re-use the same key
                            var tb = context.Trigger.GetTriggerBuilder();

                            // Build a new trigger for the job to start after the
                            // replacement interval and repeat at that interval
                            var newTrigger = TriggerBuilder.Create()
                                .WithIdentity(trigger.Key)
                                .StartAt(nextTimeToFire)
                                .WithSimpleSchedule(x => x
                                    .WithIntervalInSeconds(replacementInterval)
                                    .RepeatForever())
                                .Build();
                            // Tell the scheduler to remove the old trigger with the
                            // given key, and put the new one in its place
                            context.Scheduler.RescheduleJob(trigger.Key, newTrigger);
                            _logger.Trace($"Login job scheduled to every {replacementInterval} seconds.");
                        }
                        _startingFromScratch = false;

                    });
                }
            }
        }

        public static async Task<bool> DoAdLogin()
        {
            try
            {
                _logger.Trace("Attempting AD / ADC Login to CalmeMex Service...");
                // The 28-second limit is below the 30-second minimum interval, so an attempt ends
                // before the next regular fire.
                var outcome = await 
                    new Authentication(GlobalState.Instance.ApiClient2, _logger).LogInViaSamlSso()
                    .TimeoutAfter(TimeSpan.FromSeconds(28));

                // The flags are checked again after the await because the state may have changed
                // meanwhile; if it has, this outcome is discarded.
                lock (LogInLock)
                {
                    // Double lock it...
                    if (!ApplicationState.LoggedIn && !ApplicationState.SingleSignOnSecondFactorRequired)
                    {
                        ApplicationState.Current.UserContext.LoginResult = outcome.Item1;
                        // A null or unsuccessful result leaves LoggedIn false.
                        ApplicationState.LoggedIn = ApplicationState.Current.UserContext.LoginResult != null
                                        && ApplicationState.Current.UserContext.LoginResult.Successful;

                        if (ApplicationState.LoggedIn)
                        {
                            ApplicationState.Current.RaiseLoggedInStatusChanged();
                            return ApplicationState.LoggedIn;
                        }

                        if (ApplicationState.Current.UserContext.LoginResult != null
                            && ApplicationState.Current.UserContext.LoginResult.SingleSignOnSecondFactorRequired)
                        {
                            // While this flag is set, Execute skips all further attempts.
                            ApplicationState.SingleSignOnSecondFactorRequired = true;

                            // got to login via the browser
                            var s = BrowserHelper.GetDefaultBrowserPath();

                            // A missing browser throws; the general handler below logs it and
                            // returns false, but the second-factor flag stays set.
                            if (string.IsNullOrEmpty(s))
                            {
                                _logger.Warn($"No default browser set");
                                throw new ArgumentNullException("No default browser found");
                            }

                            try
                            {
                                // Launches the browser executable with no arguments.
                                var browserProcess = new Process
                                {
                                    StartInfo = new ProcessStartInfo
                                    {
                                        FileName = s
                                    }
                                };

                                browserProcess.Start();
                            }
                            catch (Exception e)
                            {
                                _logger.Warn(e, "Error starting browser");
                                throw;
                            }
                        }


                    }
                }

            }
            catch (TimeoutException pEx)
            {
                _logger.Info("Attempt at AD / ADC Login to CalmeMex Service timed out.");
                // A timed-out attempt counts as not logged in.
                ApplicationState.LoggedIn = false;
            }
            catch (Exception ex)
            {
                _logger.Error($"Error: {ex.Message}");
                _logger.Error(ex, LoggerMessageCode.ClientServiceCommunicationError);
                ApplicationState.LoggedIn = false;
            }

            // If the re-check skipped storing the outcome, this returns the existing state, which
            // may be true from an earlier login.
            return ApplicationState.LoggedIn;
        }
    }
}
