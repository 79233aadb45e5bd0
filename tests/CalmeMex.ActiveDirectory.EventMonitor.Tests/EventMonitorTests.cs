using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity;
using System.DirectoryServices.Protocols;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using CalmeMex.ActiveDirectory.EventMonitor.Business;
using CalmeMex.ActiveDirectory.EventMonitor.Data;
using CalmeMex.ActiveDirectory.EventMonitor.Model;
using CalmeMex.ActiveDirectory.EventMonitor.Model.EventArgs;
using CalmeMex.Tests.Shared;
using NUnit.Framework;
using N = Novell.Directory.Ldap;

namespace CalmeMex.ActiveDirectory.EventMonitor.Tests
{
    /// <summary>
    /// 001's full scan (ActiveDirectoryService) into the monitor's database, change notification (ChangeMonitor), event interpretation
    /// (EventInterpreterService, with the filters in the database) and filter validation against the AD stand-in (stubs/ad-slapd, started here on a free port), which the
    /// System.DirectoryServices stand-ins find through their settings (DIRECTORYSERVICES_*). The tests write to it as its administrator.
    /// </summary>
    [NonParallelizable]
    public class EventMonitorTests
    {
        private const string Domain = "corp.calmemex.test";
        private const string Root = "DC=corp,DC=calmemex,DC=test";
        private const string StaffDn = "OU=Staff," + Root;
        private const string StaffAllDn = "CN=Staff All,OU=Groups," + Root;
        private const string BobDn = "CN=Bob Baker,OU=Sales,OU=Staff," + Root;
        private const string CarolDn = "CN=Carol Cooper,OU=Staff," + Root;
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

        private readonly AdStandIn _adStandIn = new AdStandIn();
        private int _port;
        private Dictionary<string, Dictionary<string, string>> _seed;
        private DatabaseFolder _database;

        // the domain and the account the monitor reads it with (the connector's service account)
        private readonly DomainConnectionSettings _settings = new DomainConnectionSettings
        {
            Server = Domain,
            Domain = Domain,
            Username = "svc-adc@" + Domain,
            Password = "Service-Pass1"
        };

        [OneTimeSetUp]
        public void StartStandIn()
        {
            _seed = ReadSeed(Path.Combine(AdStandIn.Folder, "seed.ldif"));
            _port = _adStandIn.Start(); // the settings' account is _settings' (the connector's service account)
        }

        [OneTimeTearDown]
        public void StopStandIn()
        {
            _adStandIn.Stop();
        }

        /// <summary>
        /// Each test its own database folder
        /// </summary>
        [SetUp]
        public void UseOwnDatabase() => _database = new DatabaseFolder();

        [TearDown]
        public void RemoveDatabase() => _database.Dispose();

        [Test, Order(1)] // before the tests that add entries
        public void FullScanStoresTheSeededOrganizationalUnitsGroupsAndUsers()
        {
            new ActiveDirectoryService(_settings).FetchDirectoryStructure(_settings, out List<string> duplicateUPNs);

            CollectionAssert.IsEmpty(duplicateUPNs);
            using (var db = new EventMonitorContext())
            {
                CollectionAssert.AreEquivalent(Seeded(e => e["objectClass"].Split(',').Contains("organizationalUnit")), Dns(db.OrganizationalUnits));
                CollectionAssert.AreEquivalent(Seeded(e => e.ContainsKey("groupType") && int.Parse(e["groupType"]) < 0), Dns(db.Workgroups)); // security groups
                CollectionAssert.AreEquivalent(Seeded(e => e["objectClass"].Split(',').Contains("user")), Dns(db.Users));
                Assert.AreEqual("Staff", db.OrganizationalUnits.Include(o => o.Owner).Single(o => o.Name == "Sales").Owner.Name);
                CollectionAssert.Contains(db.Users.Include(u => u.Workgroups).Single(u => u.UserName == "bob").Workgroups.Select(w => w.WorkgroupName).ToList(), "Sales Team");
                CollectionAssert.AreEqual(new[] { "Sales Team" },
                    db.Workgroups.Include(w => w.Workgroups).Single(w => w.WorkgroupName == "Staff All").Workgroups.Select(w => w.WorkgroupName));
                Assert.IsTrue(db.SystemParameters.Any(p => p.ParameterName == "Last Full Active Directory Scan"));
            }
        }

        [Test]
        public void AFilterInTheDatabaseIncludesOrExcludesAChangedUser()
        {
            new FilterService().Add(new ActiveDirectoryFilter { FilterExpression = "OU=Sales," + StaffDn, IsInclusive = true });
            var raised = new BlockingCollection<User>();
            using (var watch = new Watch(_settings, this))
            {
                EventInterpreterService interpreter = Interpreter(watch);
                interpreter.UserCreatedOrUpdatedEvent += (s, e) => raised.Add(e.NewUser);

                // Carol is outside the filter's OU, Bob inside it: the first event raised is Bob's
                foreach (string dn in new[] { CarolDn, BobDn })
                    Write(c => c.Modify(dn, new N.LdapModification(N.LdapModification.REPLACE, new N.LdapAttribute("description", "changed"))));

                User user = Next(raised, u => true, watch);
                Assert.IsTrue(Same(BobDn, user.DistinguishedName), user.DistinguishedName);
                Assert.AreEqual("bob@" + Domain, user.UPN);
                watch.AssertNoErrors();
            }
        }

        [Test]
        public void ChangeMonitorRaisesObjectChangedWhenAnEntryIsAdded()
        {
            string name = "Project " + Guid.NewGuid().ToString("N").Substring(0, 8);
            string dn = $"CN={name},OU=Groups,{Root}";
            Guid guid = Guid.NewGuid();

            using (var watch = new Watch(_settings, this))
            {
                Write(c => c.Add(new N.LdapEntry(dn, Attributes(
                    ("objectClass", new object[] { "top", "group", "adObject" }), ("cn", name), ("sAMAccountName", name),
                    ("groupType", "-2147483646"), ("sAMAccountType", "268435456"), ("distinguishedName", dn), ("name", name),
                    ("objectGUID", guid.ToByteArray()), ("objectSid", Sid(_seed[StaffAllDn]["objectSid"], 5000)), // as AD gives every group
                    ("objectCategory", "group"), ("uSNCreated", "3000"), ("uSNChanged", "3000")))));

                SearchResultEntry added = watch.Next(e => Same(e.DistinguishedName, dn));
                Dictionary<string, DirectoryAttribute> attributes = added.Attributes.Values.Cast<DirectoryAttribute>().ToDictionary(a => a.Name, StringComparer.OrdinalIgnoreCase);
                Assert.AreEqual(guid, new Guid((byte[])attributes["objectGUID"].Cast<object>().Single()));
                CollectionAssert.Contains(attributes["objectClass"].Cast<byte[]>().Select(Encoding.UTF8.GetString).ToList(), "group");
                Assert.IsFalse(attributes.ContainsKey("isDeleted"));
            }
        }

        [Test]
        public void InterpreterTurnsAChangedGroupIntoWorkgroupModifiedEvent()
        {
            var modified = new BlockingCollection<Workgroup>();
            using (var watch = new Watch(_settings, this))
            {
                new FilterService().Add(new ActiveDirectoryFilter { FilterExpression = "OU=Groups," + Root, IsInclusive = true });
                EventInterpreterService interpreter = Interpreter(watch);
                interpreter.WorkgroupModifiedEvent += (s, e) => modified.Add(e.Workgroup);

                Write(c => c.Modify(StaffAllDn, new N.LdapModification(N.LdapModification.ADD, new N.LdapAttribute("member", BobDn))));

                Workgroup workgroup = Next(modified, w => Same(w.DistinguishedName, StaffAllDn), watch);
                Assert.AreEqual("Staff All", workgroup.WorkgroupName);
                Assert.AreEqual(SeededGuid(StaffAllDn), workgroup.Guid);
                Assert.AreEqual(new SecurityIdentifier(Convert.FromBase64String(_seed[StaffAllDn]["objectSid"]), 0).Value, workgroup.SID);
                CollectionAssert.AreEquivalent(
                    new[] { SeededGuid("CN=Alice Archer,OU=Staff," + Root).ToString(), SeededGuid(BobDn).ToString() }, workgroup.UserMemberGuids);
                CollectionAssert.AreEquivalent(new[] { SeededGuid("CN=Sales Team,OU=Groups," + Root).ToString() }, workgroup.GroupMemberGuids);
                watch.AssertNoErrors();
            }
        }

        [Test]
        public void InterpreterTurnsANewOrganizationalUnitIntoOrganizationalUnitAddedEvent()
        {
            string name = "Projects " + Guid.NewGuid().ToString("N").Substring(0, 8);
            // at the top of the domain: the stand-in gives DN values written over LDAP as "ou=…,dc=…", and ActiveDirectoryService finds
            // the parent of an OU by its "OU=" (as AD writes it), so an OU added inside another would not find its parent here
            string dn = $"OU={name},{Root}";
            Guid guid = Guid.NewGuid();
            new ActiveDirectoryService(_settings).FetchDirectoryStructure(_settings, out _); // the OUs the monitor's database holds

            var added = new BlockingCollection<OrganizationalUnit>();
            using (var watch = new Watch(_settings, this))
            {
                EventInterpreterService interpreter = Interpreter(watch);
                interpreter.OrganizationalUnitAddedEvent += (s, e) => added.Add(e.AddedOrganizationalUnit);

                // a new OU as AD writes it: its uSNChanged is its uSNCreated (the stand-in keeps no update sequence numbers)
                Write(c => c.Add(new N.LdapEntry(dn, Attributes(
                    ("objectClass", new object[] { "top", "organizationalUnit", "adObject" }), ("ou", name), ("distinguishedName", dn),
                    ("name", name), ("objectGUID", guid.ToByteArray()), ("objectCategory", "organizationalUnit"),
                    ("uSNCreated", "3100"), ("uSNChanged", "3100")))));

                OrganizationalUnit organizationalUnit = Next(added, o => Same(o.DistinguishedName, dn), watch);
                Assert.AreEqual(name, organizationalUnit.Name);
                Assert.AreEqual(guid, organizationalUnit.Guid);
                Assert.IsNull(organizationalUnit.Owner);
                watch.AssertNoErrors();
            }
        }

        [Test]
        public void InterpreterTurnsDeletedObjectsIntoTheirDeletedEvents()
        {
            string name = "Gone " + Guid.NewGuid().ToString("N").Substring(0, 8);
            string ouDn = $"OU={name},{Root}", groupDn = $"CN={name} Team,{ouDn}", userDn = $"CN={name} User,{ouDn}";
            Guid ouGuid = Guid.NewGuid(), groupGuid = Guid.NewGuid(), userGuid = Guid.NewGuid();
            string sid = _seed[StaffAllDn]["objectSid"];
            Write(c =>
            {
                c.Add(new N.LdapEntry(ouDn, Attributes(("objectClass", new object[] { "top", "organizationalUnit", "adObject" }), ("ou", name),
                    ("distinguishedName", ouDn), ("name", name), ("objectGUID", ouGuid.ToByteArray()), ("objectCategory", "organizationalUnit"),
                    ("uSNCreated", "3200"), ("uSNChanged", "3200"))));
                c.Add(new N.LdapEntry(groupDn, Attributes(("objectClass", new object[] { "top", "group", "adObject" }), ("cn", name + " Team"),
                    ("sAMAccountName", name + " Team"), ("groupType", "-2147483646"), ("sAMAccountType", "268435456"), ("distinguishedName", groupDn),
                    ("name", name + " Team"), ("objectGUID", groupGuid.ToByteArray()), ("objectSid", Sid(sid, 5100)), ("objectCategory", "group"),
                    ("uSNCreated", "3201"), ("uSNChanged", "3201"))));
                c.Add(new N.LdapEntry(userDn, Attributes(("objectClass", new object[] { "top", "person", "organizationalPerson", "inetOrgPerson", "user", "adObject" }),
                    ("cn", name + " User"), ("sn", "User"), ("sAMAccountName", "gone"), ("userPrincipalName", "gone@" + Domain), ("sAMAccountType", "805306368"),
                    ("userAccountControl", "512"), ("distinguishedName", userDn), ("name", name + " User"), ("objectGUID", userGuid.ToByteArray()),
                    ("objectSid", Sid(sid, 5101)), ("objectCategory", "person"), ("uSNCreated", "3202"), ("uSNChanged", "3202"))));
            });
            new ActiveDirectoryService(_settings).FetchDirectoryStructure(_settings, out _); // the monitor's database holds them

            var ous = new BlockingCollection<OrganizationalUnit>();
            var groups = new BlockingCollection<Workgroup>();
            var users = new BlockingCollection<UserDeletedEventArgs>();
            using (var watch = new Watch(_settings, this))
            {
                EventInterpreterService interpreter = Interpreter(watch);
                interpreter.OrganizationalUnitDeletedEvent += (s, e) => ous.Add(e.DeletedOrganizationalUnit);
                interpreter.WorkgroupDeletedEvent += (s, e) => groups.Add(e.WorkgroupThatWasDeleted);
                interpreter.UserDeletedEvent += (s, e) => users.Add(e);

                // as AD notifies them, the stand-in gives each deletion renamed "<name>\nDEL:<guid>" with its objectClass, objectGUID and objectSid
                Write(c =>
                {
                    c.Delete(userDn);
                    c.Delete(groupDn);
                    c.Delete(ouDn);
                });

                Assert.AreEqual(groupGuid, Next(groups, w => true, watch).Guid);
                Assert.AreEqual(ouGuid, Next(ous, o => true, watch).Guid); // the last deletion: the user's was interpreted before it
                Assert.AreEqual(userGuid, users.Single().UserThatWasDeleted.Guid);
                watch.AssertNoErrors();
            }
        }

        [Test]
        public void ValidateActiveDirectoryQueryCountsTheFiltersHits()
        {
            int users = _seed.Values.Count(e => e["objectClass"].Split(',').Contains("user"));
            var service = new ActiveDirectoryService();

            var byClass = new ActiveDirectoryFilter { FilterExpression = "(objectClass=user)", IsInclusive = true };
            service.ValidateActiveDirectoryQuery(byClass, _settings);
            Assert.IsTrue(byClass.IsValid, byClass.ValidationResult);
            Assert.AreEqual($"Query will return {users} objects", byClass.ValidationResult);

            var paged = new ActiveDirectoryFilter { FilterExpression = "(sAMAccountType=805306368)", IsInclusive = true };
            service.ValidateActiveDirectoryQuery(paged, _settings, 2);
            Assert.IsTrue(paged.IsValid, paged.ValidationResult);
            Assert.AreEqual($"Query will return {users} objects", paged.ValidationResult);

            var disabled = new ActiveDirectoryFilter { FilterExpression = "(&(objectClass=user)(userAccountControl=514))", IsInclusive = false };
            service.ValidateActiveDirectoryQuery(disabled, _settings);
            Assert.AreEqual("Query will return 1 objects", disabled.ValidationResult);

            var malformed = new ActiveDirectoryFilter { FilterExpression = "(objectClass=user", IsInclusive = true };
            service.ValidateActiveDirectoryQuery(malformed, _settings);
            Assert.IsFalse(malformed.IsValid);
            Assert.IsNotEmpty(malformed.ValidationResult);
        }

        /// <summary>
        /// The interpreter wired to the monitor's changes as the example (examples/EventMonitor) does, over the stand-in and the test's database
        /// </summary>
        private EventInterpreterService Interpreter(Watch watch)
        {
            var interpreter = new EventInterpreterService(new UserLocalDbService(), new ActiveDirectoryService(_settings), new WorkgroupService(),
                new OrganizationalUnitService(), new FilterService(), _settings);
            watch.Monitor.ObjectChanged += (s, e) =>
            {
                try
                {
                    interpreter.InterpretEvent(new SearchResultEntryFacade(e.Result));
                }
                catch (Exception ex)
                {
                    watch.Errors.Enqueue(ex);
                }
            };
            return interpreter;
        }

        private static T Next<T>(BlockingCollection<T> raised, Func<T, bool> wanted, Watch watch)
        {
            var deadline = DateTime.UtcNow + Wait;
            while (DateTime.UtcNow < deadline)
            {
                if (raised.TryTake(out T item, TimeSpan.FromMilliseconds(200)) && wanted(item))
                    return item;
                watch.AssertNoErrors();
            }
            Assert.Fail($"no event within {Wait.TotalSeconds} s");
            return default(T);
        }

        private List<string> Seeded(Func<Dictionary<string, string>, bool> wanted) =>
            _seed.Where(e => wanted(e.Value)).Select(e => e.Key.ToLowerInvariant()).ToList();

        private static List<string> Dns<T>(IQueryable<T> stored) where T : ActiveDirectoryObjectModel =>
            stored.Select(o => o.DistinguishedName).ToList().Select(dn => dn.ToLowerInvariant()).ToList();

        /// <summary>
        /// The SID of a seeded object's domain with another relative identifier
        /// </summary>
        private static byte[] Sid(string seededSid, int rid)
        {
            string domain = new SecurityIdentifier(Convert.FromBase64String(seededSid), 0).AccountDomainSid.Value;
            var sid = new SecurityIdentifier($"{domain}-{rid}");
            var bytes = new byte[sid.BinaryLength];
            sid.GetBinaryForm(bytes, 0);
            return bytes;
        }

        private static bool Same(string dn, string other) => string.Equals(dn, other, StringComparison.OrdinalIgnoreCase);

        private Guid SeededGuid(string dn) => new Guid(Convert.FromBase64String(_seed[dn]["objectGUID"]));

        /// <summary>
        /// Writes to the stand-in as its administrator
        /// </summary>
        private void Write(Action<N.LdapConnection> write)
        {
            var connection = new N.LdapConnection();
            try
            {
                connection.Connect("127.0.0.1", _port);
                connection.Bind(3, "CN=admin," + Root, "admin-pass");
                write(connection);
            }
            finally
            {
                connection.Disconnect();
            }
        }

        private static N.LdapAttributeSet Attributes(params (string Name, object Value)[] attributes)
        {
            var set = new N.LdapAttributeSet();
            foreach ((string name, object value) in attributes)
            {
                var attribute = new N.LdapAttribute(name);
                foreach (object one in value is object[] many ? many : new[] { value })
                {
                    if (one is byte[] bytes)
                        attribute.addValue(Array.ConvertAll(bytes, b => unchecked((sbyte)b)));
                    else
                        attribute.addValue((string)one);
                }
                set.Add(attribute);
            }
            return set;
        }

        /// <summary>
        /// The seed's entries by DN: the first value of each attribute (base64 for binary ones), objectClass as all values joined with ","
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> ReadSeed(string path)
        {
            var entries = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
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
                int colon = line.IndexOf(':');
                string name = line.Substring(0, colon);
                string value = line.Substring(colon + 1).TrimStart(':', ' ');
                if (entry == null)
                    entries.Add(value, entry = new Dictionary<string, string>());
                if (name == "objectClass" && entry.ContainsKey(name))
                    entry[name] += "," + value;
                else if (!entry.ContainsKey(name))
                    entry[name] = value;
            }
            return entries;
        }

        /// <summary>
        /// A ChangeMonitor on the domain, registered as the README says, that keeps what it raises; it is ready once a change made after
        /// it was registered arrives (the stand-in's feed passes on only what changes after its refresh)
        /// </summary>
        private sealed class Watch : IDisposable
        {
            private readonly BlockingCollection<SearchResultEntry> _changed = new BlockingCollection<SearchResultEntry>();

            public Watch(DomainConnectionSettings settings, EventMonitorTests tests)
            {
                Monitor = new ChangeMonitor(new LdapConnection(new LdapDirectoryIdentifier(settings.Server), settings.GetNetworkCredentials()));
                Assert.IsTrue(Monitor.TestLdapConnection(), "bind as " + settings.Username);
                Monitor.ObjectChanged += (s, e) => _changed.Add(e.Result);
                Monitor.RegisterForNotifications(settings.GetDomainDn(), SearchScope.Subtree);

                var deadline = DateTime.UtcNow + Wait;
                for (int probe = 0; ; probe++)
                {
                    Assert.Less(DateTime.UtcNow, deadline, "the change notification did not start");
                    string description = "probe " + probe;
                    tests.Write(c => c.Modify(Root, new N.LdapModification(N.LdapModification.REPLACE, new N.LdapAttribute("description", description))));
                    if (_changed.TryTake(out SearchResultEntry entry, TimeSpan.FromMilliseconds(500)) && Same(entry.DistinguishedName, Root))
                        break;
                }
            }

            public ChangeMonitor Monitor { get; }

            public ConcurrentQueue<Exception> Errors { get; } = new ConcurrentQueue<Exception>();

            public void AssertNoErrors()
            {
                if (Errors.TryPeek(out Exception error))
                    Assert.Fail("ObjectChanged handler: " + error);
            }

            /// <summary>
            /// The next change raised that is wanted (those before it are passed over)
            /// </summary>
            public SearchResultEntry Next(Func<SearchResultEntry, bool> wanted)
            {
                var deadline = DateTime.UtcNow + Wait;
                while (DateTime.UtcNow < deadline)
                {
                    if (_changed.TryTake(out SearchResultEntry entry, TimeSpan.FromMilliseconds(200)) && wanted(entry))
                        return entry;
                }
                Assert.Fail($"no ObjectChanged within {Wait.TotalSeconds} s");
                return null;
            }

            public void Dispose()
            {
                Monitor.StopListeningToActiveDirectory();
                Monitor.Dispose();
            }
        }
    }
}
