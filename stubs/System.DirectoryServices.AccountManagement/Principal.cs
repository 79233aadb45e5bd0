// Stand-in for System.DirectoryServices.AccountManagement (absent from Mono): Principal, IdentityType, PrincipalSearcher,
// PrincipalSearchResult<T>, PrincipalCollection and PrincipalValueCollection<T>. A principal is a user (objectClass user; computers, users
// too, are left out after the search, since slapd cannot match a class its schema lacks) or a group (objectClass group), read over LDAP
// with all its attributes; GetUnderlyingObject gives the System.DirectoryServices stand-in's DirectoryEntry for it. A principal made with
// new (UserPrincipal(context)) is a query by example for PrincipalSearcher: the properties set on it are matched. FindByIdentity gives the
// first match under the context's container.
using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;
using System.Text;
using N = Novell.Directory.Ldap;

namespace System.DirectoryServices.AccountManagement
{
    public enum IdentityType
    {
        SamAccountName = 0,
        Name = 1,
        UserPrincipalName = 2,
        DistinguishedName = 3,
        Sid = 4,
        Guid = 5
    }

    public abstract class Principal : IDisposable
    {
        private readonly Dictionary<string, string> _query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        protected Principal(PrincipalContext context)
        {
            Context = context ?? throw new ArgumentException("Context cannot be null.", nameof(context));
            Attributes = new Dictionary<string, object[]>(StringComparer.OrdinalIgnoreCase);
        }

        internal PrincipalContext Context { get; }

        /// <summary>
        /// The entry's attributes (byte[] values for AD's binary ones, strings for the rest)
        /// </summary>
        internal Dictionary<string, object[]> Attributes { get; private set; }

        public string DistinguishedName { get; private set; }

        public Guid? Guid => Attributes.TryGetValue("objectGUID", out object[] values) && values.Length > 0 && values[0] is byte[] bytes && bytes.Length == 16
            ? new Guid(bytes)
            : (Guid?)null;

        public SecurityIdentifier Sid => Bytes("objectSid") is byte[] sid ? new SecurityIdentifier(sid, 0) : null;

        public string Name => Value("name") ?? Value("cn");

        public string UserPrincipalName
        {
            get => Value("userPrincipalName");
            set => Set("userPrincipalName", value);
        }

        /// <summary>
        /// The object's System.DirectoryServices.DirectoryEntry, on the context's server with its credentials
        /// </summary>
        public object GetUnderlyingObject() =>
            new DirectoryEntry("LDAP://" + (Context.Name == null ? "" : Context.Name + "/") + DistinguishedName.Replace("/", "\\/"), Context.UserName, Context.Password);

        /// <summary>
        /// The groups the object is a direct member of, and its primary group (primaryGroupID)
        /// </summary>
        public PrincipalSearchResult<Principal> GetGroups()
        {
            var filter = new StringBuilder("(&(objectClass=group)(|(member=" + Ldap.EscapeFilterValue(DistinguishedName) + ")");
            byte[] sid = Bytes("objectSid");
            if (sid != null && sid.Length > 4 && int.TryParse(Value("primaryGroupID"), out int rid))
            {
                byte[] groupSid = (byte[])sid.Clone();
                BitConverter.GetBytes(rid).CopyTo(groupSid, groupSid.Length - 4);
                filter.Append("(objectSid=" + EscapeBytes(groupSid) + ")");
            }
            filter.Append("))");
            return new PrincipalSearchResult<Principal>(Context.Search(filter.ToString(), true));
        }

        public void Dispose()
        {
        }

        internal string Value(string name) => Attributes.TryGetValue(name, out object[] values) && values.Length > 0 ? values[0] as string : null;

        internal byte[] Bytes(string name) => Attributes.TryGetValue(name, out object[] values) && values.Length > 0 ? values[0] as byte[] : null;

        internal void Set(string name, string value)
        {
            Attributes[name] = value == null ? new object[0] : new object[] { value };
            if (DistinguishedName == null)
                _query[name] = value;
        }

        /// <summary>
        /// (objectClass=…) of the principal's kind
        /// </summary>
        internal abstract string ClassFilter { get; }

        /// <summary>
        /// The filter that finds what this principal, made as a query by example, describes
        /// </summary>
        internal string QueryFilter()
        {
            var filter = new StringBuilder("(&" + ClassFilter);
            foreach (KeyValuePair<string, string> property in _query)
                if (property.Value != null)
                    filter.Append("(" + property.Key + "=" + Ldap.EscapeFilterValue(property.Value) + ")");
            return filter.Append(")").ToString();
        }

        /// <summary>
        /// The user or group an entry is; null for other objects
        /// </summary>
        internal static Principal From(PrincipalContext context, N.LdapEntry entry)
        {
            string[] classes = entry.getAttribute("objectClass")?.StringValueArray ?? new string[0];
            bool Is(string name) => Array.Exists(classes, c => c.Equals(name, StringComparison.OrdinalIgnoreCase));
            Principal principal = Is("group") ? new GroupPrincipal(context) : Is("user") && !Is("computer") ? new UserPrincipal(context) : (Principal)null;
            if (principal != null)
            {
                principal.DistinguishedName = Ldap.Dn(entry);
                principal.Attributes = Ldap.Attributes(entry);
            }
            return principal;
        }

        /// <summary>
        /// The one object of the kind (classFilter) under the context's container with that identity; null when there is none
        /// </summary>
        internal static Principal Find(PrincipalContext context, string classFilter, IdentityType identityType, string identityValue)
        {
            if (identityValue == null)
                throw new ArgumentException("identityValue cannot be null.", nameof(identityValue));
            string match;
            switch (identityType)
            {
                case IdentityType.SamAccountName:
                    match = "sAMAccountName=" + Ldap.EscapeFilterValue(identityValue.Substring(identityValue.IndexOf('\\') + 1));
                    break;
                case IdentityType.Name:
                    match = "name=" + Ldap.EscapeFilterValue(identityValue);
                    break;
                case IdentityType.UserPrincipalName:
                    match = "userPrincipalName=" + Ldap.EscapeFilterValue(identityValue);
                    break;
                case IdentityType.DistinguishedName: // read at the DN: slapd matches (distinguishedName=…) on member, its subtype, too
                    List<Principal> read = context.Read(new[] { identityValue }, "(&" + classFilter + ")");
                    return read.Count == 0 ? null : read[0];
                case IdentityType.Sid:
                    var sid = new SecurityIdentifier(identityValue);
                    var binary = new byte[sid.BinaryLength];
                    sid.GetBinaryForm(binary, 0);
                    match = "objectSid=" + EscapeBytes(binary);
                    break;
                case IdentityType.Guid:
                    match = "objectGUID=" + EscapeBytes(new Guid(identityValue).ToByteArray());
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(identityType));
            }
            List<Principal> found = context.Search("(&" + classFilter + "(" + match + "))");
            return found.Count == 0 ? null : found[0];
        }

        private static string EscapeBytes(byte[] bytes)
        {
            var escaped = new StringBuilder();
            foreach (byte b in bytes)
                escaped.Append('\\').Append(b.ToString("x2"));
            return escaped.ToString();
        }
    }

    public class PrincipalSearcher : IDisposable
    {
        private readonly Principal _queryFilter;

        public PrincipalSearcher(Principal queryFilter)
        {
            _queryFilter = queryFilter;
        }

        /// <summary>
        /// The users or groups (as the query filter is) under its context's container with the values set on it
        /// </summary>
        public PrincipalSearchResult<Principal> FindAll() => new PrincipalSearchResult<Principal>(_queryFilter.Context.Search(_queryFilter.QueryFilter()));

        public void Dispose()
        {
        }
    }

    public class PrincipalSearchResult<T> : IEnumerable<T>, IDisposable
    {
        private readonly List<T> _found;

        internal PrincipalSearchResult(IEnumerable<T> found)
        {
            _found = new List<T>(found);
        }

        public IEnumerator<T> GetEnumerator() => _found.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A group's members
    /// </summary>
    public class PrincipalCollection : IEnumerable<Principal>
    {
        private readonly List<Principal> _members;

        internal PrincipalCollection(IEnumerable<Principal> members)
        {
            _members = new List<Principal>(members);
        }

        public IEnumerator<Principal> GetEnumerator() => _members.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class PrincipalValueCollection<T> : IEnumerable<T>
    {
        private readonly List<T> _values;

        internal PrincipalValueCollection(IEnumerable<T> values)
        {
            _values = new List<T>(values);
        }

        public IEnumerator<T> GetEnumerator() => _values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
