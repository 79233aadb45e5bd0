using System;
using System.IO;
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.EntraDirectory.Sync.WindowsService.Helpers;
using GraphStandIn;
using NUnit.Framework;
using static CalmeMex.EntraDirectory.Sync.Tests.ServiceFixture;

namespace CalmeMex.EntraDirectory.Sync.Tests
{
    /// <summary>
    /// The cloud's check of the service's Entra settings through the faceplate: IsEntraConfigurationValid, which asks Graph for a user
    /// </summary>
    [NonParallelizable]
    public class EdsServiceResponderTests
    {
        private readonly EdsServiceResponder _responder = new EdsServiceResponder(CloudDirectoryId, "CalmeMex Entra Directory Sync");

        [Test]
        public void TheResponderControlsItsOwnCloudDirectoryOnly()
        {
            Assert.IsTrue(_responder.ControlsCloudDirectory(CloudDirectoryId));
            Assert.IsFalse(_responder.ControlsCloudDirectory(CloudDirectoryId + 1));
        }

        [Test]
        public void EntraConfigurationIsValidWhenGraphGivesAUser()
        {
            EntraConfiguration configuration = _responder.IsEntraConfigurationValid().Result;

            Assert.IsTrue(configuration.IsValid);
            Assert.IsNull(configuration.ErrorMessage);
        }

        [Test]
        public void EntraConfigurationIsNotValidWithoutAClientSecret()
        {
            string secret = ServiceContext.Current.EdsSettings.ClientSecret;
            ServiceContext.Current.EdsSettings.ClientSecret = "";
            try
            {
                EntraConfiguration configuration = _responder.IsEntraConfigurationValid().Result;

                Assert.IsFalse(configuration.IsValid);
                StringAssert.Contains("Client Secret is missing", configuration.ErrorMessage);
            }
            finally
            {
                ServiceContext.Current.EdsSettings.ClientSecret = secret;
            }
        }

        [Test]
        public void EntraConfigurationIsNotValidWhenGraphGivesNoUser()
        {
            string emptyTenant = Path.Combine(Path.GetTempPath(), "calmemex-eds-tenant-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(emptyTenant, "{ \"users\": [], \"groups\": [], \"administrativeUnits\": [] }");
            Environment.SetEnvironmentVariable(GraphStandInHandler.TenantVariable, emptyTenant);
            try
            {
                EntraConfiguration configuration = _responder.IsEntraConfigurationValid().Result;

                Assert.IsFalse(configuration.IsValid);
            }
            finally
            {
                Environment.SetEnvironmentVariable(GraphStandInHandler.TenantVariable, null);
                File.Delete(emptyTenant);
            }
        }
    }
}
