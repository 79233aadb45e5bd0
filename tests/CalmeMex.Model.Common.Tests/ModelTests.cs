using System;
using System.IO;
using System.Linq;
using System.Net;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Bookmarks;
using CalmeMex.Model.Common.V2Api.IPFiltering;
using NUnit.Framework;

namespace CalmeMex.Model.Common.Tests
{
    public class ModelTests
    {
        [Test]
        public void AddressRangeHoldsItsBoundsAndNothingOutside()
        {
            var range = new IPAddressRange(IPAddress.Parse("10.1.2.0"), IPAddress.Parse("10.1.3.255"));

            Assert.IsTrue(range.IsInRange(IPAddress.Parse("10.1.2.0")));
            Assert.IsTrue(range.IsInRange(IPAddress.Parse("10.1.3.255")));
            Assert.IsTrue(range.IsInRange(IPAddress.Parse("10.1.2.200")));
            Assert.IsFalse(range.IsInRange(IPAddress.Parse("10.1.4.0")));
            Assert.IsFalse(range.IsInRange(IPAddress.Parse("10.1.1.255")));
            Assert.IsFalse(range.IsInRange(IPAddress.Parse("::1")));
        }

        [Test]
        public void ADomainMatchingRuleMatchesItsHostsAndNotTheirNamesElsewhereInTheUrl()
        {
            var rules = DomainMatchingRuleHandler.TransformCalmeMexDomainMatchingRuleToRegexCollection("*.example.com; login.example.org");
            Func<string, bool> matches = url => rules.Any(rule => DomainMatchingRuleHandler.UrlMatchesDomainMatchingRule(url, rule));

            Assert.IsTrue(matches("https://app.example.com/sign-in"));
            Assert.IsTrue(matches("https://login.example.org:8443/"));
            Assert.IsTrue(matches("https://eu.login.example.org"));
            Assert.IsFalse(matches("https://shop.test/?next=https://login.example.org/"));
            Assert.IsFalse(matches("https://login.example.org.shop.test/"));
        }

        [Test]
        public void DesktopLoggerWritesItsFileAtItsLevel()
        {
            var logger = new EnhancedDesktopLogger("CalmeMex Tests " + Guid.NewGuid().ToString("N"));
            EnhancedDesktopLogger.FileLoggerLevel = LogLevel.Info;

            ((ILogger)logger).Info("written at info");
            logger.Debug("not written at info");
            NLog.LogManager.Flush();

            string log = File.ReadAllText(EnhancedDesktopLogger.PathToFileLog);
            StringAssert.Contains("written at info", log);
            StringAssert.DoesNotContain("not written at info", log);
        }

        [Test]
        public void ProtectedModeLoggerWritesWarningsToItsFile()
        {
            ProtectedModeLogger.LogLevel = LogLevel.Warn;
            ProtectedModeLogger.LogFile = "CalmeMexTests-" + Guid.NewGuid().ToString("N") + ".log";
            ILogger logger = new ProtectedModeLogger(typeof(ModelTests));

            logger.Warn("a warning");
            logger.Info("an info");
            System.Diagnostics.Trace.Flush();

            string log = File.ReadAllText(ProtectedModeLogger.FullLogFilename);
            StringAssert.Contains("WARN\ta warning", log);
            StringAssert.DoesNotContain("an info", log);
        }
    }
}
