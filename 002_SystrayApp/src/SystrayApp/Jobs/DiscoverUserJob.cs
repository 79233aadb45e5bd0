using System.Threading.Tasks;
using CalmeMex.ActiveDirectory.Dto;
using CalmeMex.Windows.Native;
using Quartz;

namespace CalmeMex.DesktopAgent.SystrayApp.Jobs;

/// <summary>
/// Job that discovers domain user credentials.
/// Pauses itself once credentials are discovered to prevent redundant attempts.
/// </summary>
[DisallowConcurrentExecution]
public class DiscoverUserJob : IJob
{
    private static readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

    public const string Identity = "DiscoverUser";

    public const int IntervalSeconds = 5;

    public const string TriggerIdentity = "DiscoverUserTrigger";

    public Task Execute(IJobExecutionContext context)
    {
        _logger.Trace("DiscoverUserJob executing...");
        
        if (Model.Common.DesktopClient.ApplicationState.LoggedIn)
        {
            context.Scheduler.PauseJob(context.JobDetail.Key);
            _logger.Info("DiscoverUserJob paused - user is already logged in");
            return Task.CompletedTask;
        }
        
        _logger.Debug("Attempting to discover domain user credentials...");
        AdLoginParameters userCredentials = ActiveDirectory.Authentication.DetermineParameters();
        
        bool userDiscovered = userCredentials != null && !string.IsNullOrWhiteSpace(userCredentials.CalmeMexUsername);
        
        if (userDiscovered)
        {
            _logger.Info($"Domain user discovered - Username: {userCredentials.CalmeMexUsername}, GUID: {userCredentials.UserGuid}");
            
            // Pause this job - no need to repeat once credentials are found
            context.Scheduler.PauseJob(context.JobDetail.Key);
            
            // Trigger the LoginUserJob to attempt domain-based login
            TriggerKey jobTriggerKey = new TriggerKey(LoginUserJob.TriggerIdentity);
            
            // Create a new trigger that starts immediately with default interval
            ITrigger jobTrigger = TriggerBuilder.Create()
                .WithIdentity(jobTriggerKey)
                .StartNow()
                .WithSchedule(SimpleScheduleBuilder
                              .RepeatMinutelyForever(LoginUserJob.InitialIntervalLoginUserJobMinutes))
                .Build();

            // Reschedule the job with our new trigger
            context.Scheduler.RescheduleJob(jobTriggerKey, jobTrigger);
            
            _logger.Info($"DiscoverUserJob paused and LoginUserJob activated (interval: {LoginUserJob.InitialIntervalLoginUserJobMinutes} minute(s))");
        }
        else
        {
            _logger.Trace("No domain user discovered in this attempt");
        }

        return Task.CompletedTask;
    }
}
