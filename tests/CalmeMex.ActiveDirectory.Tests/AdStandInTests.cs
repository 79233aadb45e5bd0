using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Security.Principal;
using CalmeMex.ActiveDirectory.ADC;
using CalmeMex.ActiveDirectory.Dto;
using CalmeMex.Logging;
using CalmeMex.Tests.Shared;
using NUnit.Framework;

namespace CalmeMex.ActiveDirectory.Tests
{
    /// <summary>
    /// 006 against the AD stand-in (stubs/ad-slapd, started here on a free port) through the System.DirectoryServices stand-in,
    /// which finds it through its settings (DIRECTORYSERVICES_*)
    /// </summary>
    [NonParallelizable]
    public class AdStandInTests
    {
        private const string Domain = "corp.calmemex.test";
        private const string Root = "DC=corp,DC=calmemex,DC=test";

        private readonly AdStandIn _adStandIn = new AdStandIn();
        private List<Dictionary<string, string>> _seed;

        [OneTimeSetUp]
        public void StartStandIn()
        {
            _seed = ReadSeed(Path.Combine(AdStandIn.Folder, "seed.ldif"));
            _adStandIn.Start();
        }

        [OneTimeTearDown]
        public void StopStandIn()
        {
            _adStandIn.Stop();
        }

        [Test]
        public void FullScanOfDomainFindsTheSeededOusSecurityGroupsAndUsers()
        {
            var logger = new RecordingLogger();
            var ous = new Dictionary<string, AdOuDto>();
            var groups = new Dictionary<string, AdGroupDto>();
            Dictionary<string, AdUserDto> users;
            using (var visitor = new DirectoryTreeVisitor(false, logger))
            {
                visitor.OnVisitOu += (s, e) => ous[e.VisitedOu.DistinguishedName] = e.VisitedOu;
                visitor.OnVisitGroup += (s, e) => groups[e.VisitedGroup.DistinguishedName] = e.VisitedGroup;

                visitor.FullScanOfDomain(Domain, Root, new List<string> { Root });
                users = new Dictionary<string, AdUserDto>(visitor.VisitedUsers);
            }

            Assert.IsEmpty(logger.Errors);
            CollectionAssert.AreEquivalent(Seeded("organizationalUnit").Select(o => o["dn"]), ous.Keys);
            CollectionAssert.AreEquivalent(Seeded("group").Where(g => g["groupType"].StartsWith("-")).Select(g => g["dn"]), groups.Keys);
            CollectionAssert.AreEquivalent(Seeded("user").Select(u => u["dn"]), users.Keys);

            foreach (AdObjectDto found in ous.Values.Cast<AdObjectDto>().Concat(groups.Values).Concat(users.Values))
            {
                Dictionary<string, string> seeded = _seed.Single(o => o["dn"] == found.DistinguishedName);
                Assert.AreEqual(seeded["objectGUID"], found.Guid, found.DistinguishedName);
                Assert.AreEqual(seeded.ContainsKey("objectSid") ? seeded["objectSid"] : null, found.ObjectSid, found.DistinguishedName);
            }

            foreach (AdUserDto user in users.Values)
            {
                Dictionary<string, string> seeded = _seed.Single(o => o["dn"] == user.DistinguishedName);
                Assert.AreEqual(seeded["userPrincipalName"], user.UPN);
                Assert.AreEqual(seeded["mail"], user.Email);
                Assert.AreEqual(seeded["sAMAccountName"], user.SamAccountName);
                Assert.AreEqual(seeded["userAccountControl"] != "514", user.Enabled, user.UPN);
            }

            AdGroupDto domainUsers = groups.Values.Single(g => g.IsDomainUsersGroup);
            Assert.AreEqual("CN=Domain Users,OU=Groups," + Root, domainUsers.DistinguishedName);
            foreach (AdUserDto user in users.Values)
            {
                CollectionAssert.Contains(user.MemberOfGuids, domainUsers.Guid, user.UPN);
                CollectionAssert.Contains(user.MemberOf, domainUsers.DistinguishedName, user.UPN);
            }
            CollectionAssert.AreEquivalent(
                new[] { "CN=Staff All,OU=Groups," + Root, "CN=Newsletter,OU=Groups," + Root, domainUsers.DistinguishedName },
                users["CN=Alice Archer,OU=Staff," + Root].MemberOf);
        }

        [Test]
        public void AdUserAndUserFromIIdentityFindADomainUserByDomainAndName()
        {
            Dictionary<string, string> alice = _seed.Single(o => o.ContainsKey("sAMAccountName") && o["sAMAccountName"] == "alice");
            using (var user = new AdUser("CORP\\alice"))
            {
                Assert.AreEqual(alice["userPrincipalName"], user.UPN);
                Assert.AreEqual(alice["mail"], user.Email);
                Assert.AreEqual(alice["objectGUID"], user.AdObjectGuid);
                Assert.AreEqual("Alice Archer", user.UsersForenameSurname);
                Assert.IsFalse(user.AccountDisabled);
            }
            using (var user = new AdUser("CORP\\carol"))
            {
                Assert.IsTrue(user.AccountDisabled);
            }
            using (var user = new AdUser("CORP\\nobody"))
            {
                Assert.IsNull(user.UserDirectoryEntry);
            }

            var identity = new UserFromIIdentity(new GenericIdentity("CORP\\alice", "Basic"));
            Assert.IsTrue(identity.Found);
            Assert.AreEqual(alice["userPrincipalName"], identity.UPN);
            Assert.AreEqual(alice["mail"], identity.EMail);
            Assert.AreEqual(alice["objectGUID"], identity.Guid);
            Assert.AreEqual("CORP", identity.Domain);
        }

        [Test]
        public void StandInTakesAdUsersMailOrUpnFilterPagesAndNamesTheDomain()
        {
            Dictionary<string, string> bob = _seed.Single(o => o.ContainsKey("sAMAccountName") && o["sAMAccountName"] == "bob");
            using (var domainEntry = new DirectoryEntry("LDAP://" + Root))
            {
                foreach (string emailOrUpn in new[] { bob["mail"], bob["userPrincipalName"] })
                {
                    // AdUser.SetUsersDirectoryEntry's filter, with its space after "(|"
                    using (var searcher = new DirectorySearcher(domainEntry) { PageSize = 1000, Filter = $"(&(objectClass=user)(| (mail={emailOrUpn})(userPrincipalName={emailOrUpn})))" })
                    using (DirectoryEntry found = searcher.FindOne().GetDirectoryEntry())
                    {
                        Assert.AreEqual(bob["dn"], found.Properties["distinguishedName"].Value);
                        Assert.AreEqual(bob["objectGUID"], found.Guid.ToString());
                        Assert.AreEqual("CN=Bob Baker", found.Name);
                    }
                }

                using (var searcher = new DirectorySearcher(domainEntry, "(objectClass=user)") { PageSize = 2 })
                using (SearchResultCollection results = searcher.FindAll())
                {
                    Assert.AreEqual(Seeded("user").Count(), results.Count);
                    Assert.IsInstanceOf<byte[]>(results.Cast<SearchResult>().First().Properties["objectSid"][0]);
                }
            }

            using (var domain = System.DirectoryServices.ActiveDirectory.Domain.GetCurrentDomain())
            {
                Assert.AreEqual(Domain, domain.Name);
            }
            Assert.Throws<DirectoryServicesCOMException>(() => new DirectoryEntry("LDAP://OU=Nowhere," + Root).Properties.Contains("name"));
        }

        private IEnumerable<Dictionary<string, string>> Seeded(string objectClass) =>
            _seed.Where(o => o["objectClass"].Split(',').Contains(objectClass));

        /// <summary>
        /// The seed's entries: their first value of each attribute, objectClass as all values joined with ",", objectGUID and objectSid decoded
        /// </summary>
        private static List<Dictionary<string, string>> ReadSeed(string path)
        {
            var entries = new List<Dictionary<string, string>>();
            Dictionary<string, string> entry = null;
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.StartsWith("#"))
                    continue;
                if (line.Trim().Length == 0)
                {
                    entry = null;
                    continue;
                }
                if (entry == null)
                    entries.Add(entry = new Dictionary<string, string>());
                int colon = line.IndexOf(':');
                string name = line.Substring(0, colon);
                string value = line.Substring(colon + 1).TrimStart(':', ' ');
                if (name == "objectGUID")
                    value = new Guid(Convert.FromBase64String(value)).ToString();
                else if (name == "objectSid")
                    value = new SecurityIdentifier(Convert.FromBase64String(value), 0).Value;
                if (name == "objectClass" && entry.ContainsKey(name))
                    entry[name] += "," + value;
                else if (!entry.ContainsKey(name))
                    entry[name] = value;
            }
            return entries;
        }

        private class RecordingLogger : ILogger
        {
            public readonly List<string> Errors = new List<string>();

            public void Trace(string message)
            {
                if (message.Contains("EXCEPTION"))
                    Errors.Add(message);
            }

            public void Debug(string message) { }
            public void Info(string message) { }
            public void Warn(string message) => TestContext.Progress.WriteLine("warning: " + message);
            public void Error(string message) => Errors.Add(message);
            public void Error(Exception exception) => Errors.Add(exception.ToString());
            public void Error(Exception exception, string message) => Errors.Add(message + " " + exception);
            public void Error(Exception exception, LoggerMessageCode messageCode) => Errors.Add(exception.ToString());
            public void Error(Exception exception, LoggerMessageCode messageCode, string message) => Errors.Add(message + " " + exception);
            public void Info(Exception exception, string message) { }
            public void Debug(Exception exception, string message) { }
        }
    }
}
