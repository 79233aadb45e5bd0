using System;
using System.Linq;
using System.Net.Http;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Jobs;
using NUnit.Framework;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Matchers;
using static CalmeMex.ActiveDirectory.Connector.WindowsService.Tests.ServiceFixture;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Tests
{
    /// <summary>
    /// The service's start and stop: settings, validation against the API, the four jobs on the scheduler, and their end
    /// </summary>
    [NonParallelizable]
    public class ServiceTests
    {
        [Test]
        public void ServiceValidatesItsSettingsSchedulesItsFourJobsAndStopsThem()
        {
            Cloud.Clear();
            Cloud.RefuseBatches = false;
            StopBatchProcessor(); // ThreadManagementJob starts it
            var service = new Service();
            IScheduler scheduler;
            try
            {
                service.Start();

                Assert.IsTrue(ServiceContext.Current.WebAppReached);
                Assert.AreEqual("/api/v3/ad/R_AdcMetadata", Cloud.Calls.First().Route);
                Assert.AreEqual($"http://127.0.0.1:{AgentPort}/", ServiceContext.Current.AdcSettings.AgentURL);
                Assert.AreEqual("test-api-key", AdcSettingsHelper.GetAdcSettings().ApiKey, "the settings as the metadata left them");

                scheduler = new StdSchedulerFactory().GetScheduler().Result;
                Assert.IsTrue(scheduler.IsStarted);
                CollectionAssert.AreEquivalent(
                    new[] { nameof(OwinWebServicesKeepAliveJob), nameof(ThreadManagementJob), nameof(BatchFullSyncJob), LocalCacheUpdateJob.IdentityLocalCacheUpdateJob },
                    scheduler.GetJobKeys(GroupMatcher<JobKey>.AnyGroup()).Result.Select(k => k.Name));

                // the jobs have run: the full sync, the batch processor, the web host
                Cloud.WaitFor("/api/v3/ad/FullSyncEnd");
                Assert.IsTrue(ServiceContext.Current.MessageQueueListenerThread.IsAlive);
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) })
                    Assert.AreEqual("\"Pong!\"", client.GetStringAsync($"http://127.0.0.1:{AgentPort}/api/Ping/Ping").Result);
            }
            finally
            {
                service.Stop();
            }

            Assert.IsTrue(scheduler.IsShutdown);
            Assert.IsTrue(ServiceContext.Current.MessageQueueListenerThread.Join(TimeSpan.FromSeconds(15)), "the batch processor stopped");
            Assert.IsNull(OwinWebServicesKeepAliveJob.WebServicesServer);
            using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
                Assert.Throws<AggregateException>(() => client.GetStringAsync($"http://127.0.0.1:{AgentPort}/api/Ping/Ping").Wait(), "the web host stopped");
        }
    }
}
