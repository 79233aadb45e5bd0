// Stand-in for System.DirectoryServices.AccountManagement (absent from Mono): GroupPrincipal, read over Novell.Directory.Ldap as AD keeps a
// group: IsSecurityGroup is groupType's SECURITY_ENABLED bit (0x80000000); Members are the objects its member attribute names;
// GetMembers adds the users whose primary group it is (primaryGroupID is the RID of its objectSid) and, recursive, gives the users and
// other non-groups inside its nested groups instead of the groups.
using System.Collections.Generic;

namespace System.DirectoryServices.AccountManagement
{
    public class GroupPrincipal : Principal
    {
        public GroupPrincipal(PrincipalContext context) : base(context)
        {
        }

        internal override string ClassFilter => "(objectClass=group)";

        public static GroupPrincipal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue) =>
            (GroupPrincipal)Find(context, "(objectClass=group)", identityType, identityValue);

        public bool? IsSecurityGroup => long.TryParse(Value("groupType"), out long groupType) ? (groupType & 0x80000000) != 0 : (bool?)null;

        public PrincipalCollection Members => new PrincipalCollection(Context.Read(MemberDns()));

        public PrincipalSearchResult<Principal> GetMembers(bool recursive)
        {
            var found = new List<Principal>();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { DistinguishedName };
            AddMembers(this, recursive, found, seen);
            return new PrincipalSearchResult<Principal>(found);
        }

        private static void AddMembers(GroupPrincipal group, bool recursive, List<Principal> found, HashSet<string> seen)
        {
            var members = group.Context.Read(group.MemberDns());
            byte[] sid = group.Bytes("objectSid");
            if (sid != null && sid.Length > 4)
                members.AddRange(group.Context.Search("(&(objectClass=user)(primaryGroupID=" + BitConverter.ToUInt32(sid, sid.Length - 4) + "))", true));
            foreach (Principal member in members)
            {
                if (!seen.Add(member.DistinguishedName))
                    continue;
                if (recursive && member is GroupPrincipal nested)
                    AddMembers(nested, true, found, seen);
                else
                    found.Add(member);
            }
        }

        private IEnumerable<string> MemberDns() =>
            Attributes.TryGetValue("member", out object[] values) ? Array.ConvertAll(values, v => (string)v) : new string[0];
    }
}
