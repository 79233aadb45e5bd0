using System;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Security.Principal;
using CalmeMex.ActiveDirectory.ADC;
using CalmeMex.ActiveDirectory.Dto;
using CalmeMex.Logging;
using NUnit.Framework;

namespace CalmeMex.ActiveDirectory.Tests
{
    public class DirectoryTests
    {
        [Test]
        public void DistinguishedNameSplitsIntoItsParts()
        {
            var dn = new DistinguishedNameParser("CN=Smith, John,OU=Sales,DC=corp,DC=example");

            Assert.AreEqual(new[] { "Smith, John", "Sales", "corp", "example" }, dn.RDNs.ConvertAll(r => r.Value));
            Assert.AreEqual("corp.example", dn.DomainName);
            Assert.AreEqual("OU=Sales,DC=corp,DC=example", dn.ParentDn);
            Assert.IsNull(new DistinguishedNameParser("OU=Sales,DC=corp,DC=example").ParentDn);
            Assert.AreEqual("CN=Smith\\, John \\28UK\\29,DC=corp", DistinguishedNameParser.EscapeDistinguishedName("CN=Smith, John (UK),DC=corp"));
        }

        [Test]
        public void BinaryAndLargeIntegerAttributesDecode()
        {
            var guid = Guid.NewGuid();
            var sid = new SecurityIdentifier("S-1-5-21-1004336348-1177238915-682003330-1104");
            byte[] sidBytes = new byte[sid.BinaryLength];
            sid.GetBinaryForm(sidBytes, 0);

            Assert.AreEqual(guid.ToString(), Decode("objectGUID", guid.ToByteArray()));
            Assert.AreEqual(sid.Value, Decode("objectSid", sidBytes));
            Assert.AreEqual("132537600000000000", Decode("accountExpires", System.Text.Encoding.ASCII.GetBytes("132537600000000000")));
            Assert.IsEmpty(new DecodedDirectoryAttribute(new DirectoryAttribute("objectGUID", new byte[] { 1, 2 }), new NullLogger()).DecodedValue);
        }

        private static string Decode(string name, byte[] value) =>
            new DecodedDirectoryAttribute(new DirectoryAttribute(name, value), new NullLogger()).DecodedValue[0];

        [Test]
        public void VisitorKeepsEachObjectOnceAndUsersOnlyWithAUpn()
        {
            var visitedGroups = new List<bool>();
            using (var visitor = new DirectoryTreeVisitor(false, new NullLogger()))
            {
                visitor.OnVisitGroup += (s, e) => visitedGroups.Add(e.FirstVisit);
                var group = new AdGroupDto { DistinguishedName = "CN=Sales,OU=Groups,DC=corp" };

                visitor.Visit(new AdOuDto { DistinguishedName = "OU=Groups,DC=corp" });
                visitor.Visit(group);
                visitor.Visit(new AdGroupDto { DistinguishedName = "CN=Sales,OU=Groups,DC=corp" });
                visitor.Visit(new AdUserDto { DistinguishedName = "CN=alice,DC=corp", UPN = "alice@corp.example" });
                visitor.Visit(new AdUserDto { DistinguishedName = "CN=nobody,DC=corp" });

                Assert.AreEqual(new[] { true, false }, visitedGroups);
                Assert.AreEqual(new[] { "CN=alice,DC=corp" }, new List<string>(visitor.VisitedUsers.Keys));
                Assert.IsNull(visitor.Visit(new AdDeletedObjectDto()));
            }
        }

        [TestCase(0x10000000, AdSamAccountType.Group)]
        [TestCase(0x20000001, AdSamAccountType.Group)]
        [TestCase(0x30000000, AdSamAccountType.User)]
        [TestCase(0x30000001, AdSamAccountType.SAM_MACHINE_ACCOUNT)]
        public void SamAccountTypeNamesGroupsAndUsers(int samAccountType, AdSamAccountType expected)
        {
            Assert.AreEqual(expected, DesktopAdFuncs.IdentifyObjectType(samAccountType));
        }

        [Test]
        public void IdentityOutsideTheDirectoryIsNotFound()
        {
            var user = new UserFromIIdentity(new GenericIdentity("CORP\\alice", "Basic"));

            Assert.IsFalse(user.Found);
            Assert.IsTrue(user.IsAuthenticated);
            Assert.AreEqual("Basic", user.AuthenticationType);
            Assert.AreEqual("No Principal", new UserFromIIdentity().AuthenticationType);
        }
    }
}
