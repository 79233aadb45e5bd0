using System;
using System.Threading;
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using NUnit.Framework;
using static CalmeMex.ActiveDirectory.Connector.WindowsService.Tests.ServiceFixture;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Tests
{
    /// <summary>
    /// The cloud's calls to the service through the faceplate: StartFullSync and CanStartFullSync
    /// </summary>
    [NonParallelizable]
    public class AdcServiceResponderTests
    {
        [Test]
        public void StartFullSyncStartsASyncThatCanStartFullSyncReportsUntilItEnds()
        {
            Cloud.Clear();
            Cloud.RefuseBatches = false;
            ServiceContext.Current.AdcSettings.EnableDomainMonitor = false;
            StartBatchProcessor(1);
            var responder = new AdcServiceResponder(AccountDirectoryId, "CalmeMex Active Directory Connector");
            Assert.IsTrue(responder.ControlsAccountDirectory(AccountDirectoryId));
            Assert.IsFalse(responder.ControlsAccountDirectory(AccountDirectoryId + 1));

            ActiveDirectoryConnectorStatus before = responder.CanStartFullSync(AccountDirectoryId).Result;
            Assert.IsFalse(before.IsSyncing);
            Assert.IsFalse(before.IsDomainMonitoring);

            using (var hold = new ManualResetEventSlim())
            {
                Cloud.HoldFullSyncStart = hold; // the sync waits for the API's go-ahead
                try
                {
                    DateTime started = responder.StartFullSync(AccountDirectoryId).Result;
                    Assert.That(started, Is.EqualTo(DateTime.UtcNow).Within(TimeSpan.FromSeconds(10)));
                    Cloud.WaitFor("/api/v3/ad/FullSyncStart");
                    Assert.IsTrue(responder.CanStartFullSync(AccountDirectoryId).Result.IsSyncing);
                }
                finally
                {
                    hold.Set();
                    Cloud.HoldFullSyncStart = null;
                }
            }

            Cloud.WaitFor("/api/v3/ad/FullSyncEnd");
            CloudStandIn.Wait(() => !responder.CanStartFullSync(AccountDirectoryId).Result.IsSyncing, 10, "the sync to end");
            Assert.AreEqual(1, Cloud.CallsTo("/api/v3/ad/FullSyncStart").Count);

            ServiceContext.Current.AdcSettings.EnableDomainMonitor = true;
            try
            {
                Assert.IsTrue(responder.CanStartFullSync(AccountDirectoryId).Result.IsDomainMonitoring);
            }
            finally
            {
                ServiceContext.Current.AdcSettings.EnableDomainMonitor = false;
            }
        }
    }
}
