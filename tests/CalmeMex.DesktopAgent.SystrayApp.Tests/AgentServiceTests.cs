using System.Linq;
using System.Threading.Tasks;
using NUnit.Framework;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Matchers;

namespace CalmeMex.DesktopAgent.SystrayApp.Tests
{
    public class AgentServiceTests
    {
        [Test]
        public async Task AgentStartsItsJobsAndStopsItsScheduler()
        {
            var agent = new AgentService();
            agent.OnStart(new string[0]);
            IScheduler scheduler = await StdSchedulerFactory.GetDefaultScheduler();
            try
            {
                Assert.IsTrue(scheduler.IsStarted);
                var jobs = (await scheduler.GetJobKeys(GroupMatcher<JobKey>.AnyGroup())).Select(k => k.Name).ToList();
                CollectionAssert.IsSubsetOf(new[] { "DiscoverUser", "LoginUser", "EnsureBookmarks", "MessagingHubKeepAlive", "SignalRServerKeepAlive" }, jobs);
            }
            finally
            {
                agent.OnStop();
                ForgetTheAgentsHubHandlers();
            }

            Assert.IsTrue(scheduler.IsShutdown);
        }

        private static void ForgetTheAgentsHubHandlers()
        {
            var listener = SystemMonitor.MessagingHubListener.Current;
            listener.UserDisabled = null;
            listener.LaunchBookmark = null;
            listener.BrowserExtensionPageLoaded = null;
            listener.LoginFromWebAppSession = null;
            listener.Logout = null;
            listener.Reconnected = null;
        }
    }
}
