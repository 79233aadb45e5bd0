/*
 * A Quartz job, barred from overlapping runs, whose Execute finishes at once without doing
 * anything each time the scheduler fires it.
 */
using System.Threading.Tasks;
using CalmeMex.Windows.Native;
using Quartz;

namespace CalmeMex.DesktopAgent.SystrayApp.Jobs;

[DisallowConcurrentExecution]
public class EnsureBookmarksJob : IJob
{
    private static readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

    public Task Execute(IJobExecutionContext context)
    {
        return Task.CompletedTask;
    }
}
