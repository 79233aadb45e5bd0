using System.Collections.Specialized;
using System.Linq;
using NUnit.Framework;
using Quartz;
using Quartz.Impl;

namespace CalmeMex.Tests.Shared
{
    /// <summary>
    /// Runs a connector's LocalCacheUpdateJob (005's or 023's) once against the cloud stand-in, as its service schedules it
    /// </summary>
    internal static class LocalCacheJob
    {
        /// <summary>Runs the job once and checks that its audit (the run-th the stand-in received) says it succeeded</summary>
        public static void RunOnce<TJob>(global::CloudStandIn.CloudApi cloud, int run) where TJob : IJob
        {
            var scheduler = new StdSchedulerFactory(new NameValueCollection { ["quartz.scheduler.instanceName"] = "LocalCacheTests" }).GetScheduler().Result;
            scheduler.ScheduleJob(JobBuilder.Create<TJob>().Build(), TriggerBuilder.Create().StartNow().Build()).Wait();
            scheduler.Start().Wait();
            cloud.WaitFor("/api/v3/AdcSeeding/CreateBookmarkCacheAudit", run);
            scheduler.Shutdown(true).Wait();
            var audit = cloud.CallsTo("/api/v3/AdcSeeding/CreateBookmarkCacheAudit").Last().Body["Payload"];
            Assert.AreEqual(true, (bool)audit["Successful"], string.Join("\n", cloud.Calls.Select(c => c.Route + " " + c.Result)));
        }
    }
}
