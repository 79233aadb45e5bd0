using System;
using System.Linq;
using CalmeMex.EntraDirectory.Sync.WindowsService;
using CalmeMex.EntraDirectory.Sync.WindowsService.Helpers;
using CalmeMex.EntraDirectory.Sync.WindowsService.Jobs;
using NUnit.Framework;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Matchers;
using static CalmeMex.EntraDirectory.Sync.Tests.ServiceFixture;

namespace CalmeMex.EntraDirectory.Sync.Tests
{
    /// <summary>
    /// The service's start and stop: settings, validation against the API, the four jobs on the scheduler, and their end
    /// </summary>
    [NonParallelizable]
    public class ServiceTests
    {
        private class Service : EntraDirectorySyncService
        {
            public void Start() => OnStart(new string[0]);

            public new void Stop() => OnStop();
        }

        [Test]
        public void ServiceValidatesItsSettingsSchedulesItsFourJobsAndStopsThem()
        {
            Cloud.Clear();
            StopBatchProcessor(); // ThreadManagementJob starts it
            var service = new Service();
            IScheduler scheduler;
            try
            {
                service.Start();

                Assert.IsTrue(ServiceContext.Current.WebAppReached);
                Assert.AreEqual(CloudStandIn.Metadata, Cloud.Calls.First().Route);
                Assert.AreEqual(CloudDirectoryId, EdsSettingsHelper.GetEdsSettings().CloudDirectoryId, "the settings as the metadata left them");
                Assert.AreEqual(QueryFilter, EdsSettingsHelper.GetEdsSettings().QueryFilter);
                Assert.AreEqual("test-client-secret", EdsSettingsHelper.GetEdsSettings().ClientSecret);

                scheduler = new StdSchedulerFactory().GetScheduler().Result;
                Assert.IsTrue(scheduler.IsStarted);
                CollectionAssert.AreEquivalent(
                    new[] { nameof(OwinWebServicesKeepAliveJob), nameof(ThreadManagementJob), nameof(BatchFullSyncJob), LocalCacheUpdateJob.IdentityLocalCacheUpdateJob },
                    scheduler.GetJobKeys(GroupMatcher<JobKey>.AnyGroup()).Result.Select(k => k.Name));

                // the jobs have run: the full sync, the batch processor, the faceplate asking the cloud's hub for a connection
                Cloud.WaitFor(CloudStandIn.End);
                Assert.IsTrue(ServiceContext.Current.MessageQueueListenerThread.IsAlive);
                Cloud.WaitFor("/WebAppHub/signalr/negotiate");
                var negotiate = Cloud.CallsTo("/WebAppHub/signalr/negotiate").First();
                Assert.AreEqual("test-account", negotiate.Headers["Account"]);
                Assert.AreEqual("test-api-key", negotiate.Headers["Key"]);
                Assert.AreEqual("FullSync,Encryption", negotiate.Headers["SupportedFeatures"]);
            }
            finally
            {
                service.Stop();
            }

            Assert.IsTrue(scheduler.IsShutdown);
            Assert.IsTrue(ServiceContext.Current.MessageQueueListenerThread.Join(TimeSpan.FromSeconds(15)), "the batch processor stopped");
        }
    }
}
