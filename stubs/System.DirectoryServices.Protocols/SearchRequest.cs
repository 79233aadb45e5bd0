// Stand-in for System.DirectoryServices.Protocols (Mono's throws NotImplementedException): SearchRequest, SearchScope, DirectoryControl,
// DirectoryNotificationControl, PartialResultProcessing and PartialResultsCollection, over Novell.Directory.Ldap.
// AD's change notification (a search with DirectoryNotificationControl, OID 1.2.840.113556.1.4.528, sent with BeginSendRequest) is mapped
// to what slapd offers: a syncrepl refreshAndPersist search (RFC 4533, the syncprov overlay, which stubs/ad-slapd loads). The entries of
// its refresh phase are passed over, so, as from AD, only objects added, changed or deleted afterwards arrive, each with all its attributes.
// syncrepl gives a deleted one by its entryUUID and DN only; from the attributes last seen of that entryUUID (refresh phase or later
// changes) it is given as AD gives it: objectClass, objectGUID, objectSid, isDeleted TRUE, its RDN attribute and name renamed
// "<name>\nDEL:<guid>" and uSNChanged above the last. Entries' attribute values are byte[], as .NET receives them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using N = Novell.Directory.Ldap;

namespace System.DirectoryServices.Protocols
{
    public enum SearchScope
    {
        Base = 0,
        OneLevel = 1,
        Subtree = 2
    }

    public enum PartialResultProcessing
    {
        NoPartialResultSupport = 0,
        ReturnPartialResults = 1,
        ReturnPartialResultsAndNotifyCallback = 2
    }

    public class DirectoryControl
    {
        private readonly byte[] _value;

        public DirectoryControl(string type, byte[] value, bool isCritical, bool serverSide)
        {
            Type = type;
            _value = value;
            IsCritical = isCritical;
            ServerSide = serverSide;
        }

        public string Type { get; }
        public bool IsCritical { get; set; }
        public bool ServerSide { get; set; }

        public virtual byte[] GetValue() => _value;
    }

    /// <summary>
    /// AD's LDAP_SERVER_NOTIFICATION_OID: the search becomes a change notification
    /// </summary>
    public class DirectoryNotificationControl : DirectoryControl
    {
        internal const string Oid = "1.2.840.113556.1.4.528";

        public DirectoryNotificationControl() : base(Oid, null, true, true)
        {
        }
    }

    public class DirectoryControlCollection : CollectionBase
    {
        public int Add(DirectoryControl control) => InnerList.Add(control ?? throw new ArgumentNullException(nameof(control)));
    }

    public abstract class DirectoryRequest
    {
        public DirectoryControlCollection Controls { get; } = new DirectoryControlCollection();
    }

    public class SearchRequest : DirectoryRequest
    {
        private const string SyncRequestOid = "1.3.6.1.4.1.4203.1.9.1.1";
        private const string SyncStateOid = "1.3.6.1.4.1.4203.1.9.1.2";
        private const string SyncInfoOid = "1.3.6.1.4.1.4203.1.9.1.4";

        public SearchRequest(string distinguishedName, string ldapFilter, SearchScope searchScope, params string[] attributeList)
        {
            DistinguishedName = distinguishedName;
            Filter = string.IsNullOrEmpty(ldapFilter) ? "(objectClass=*)" : ldapFilter;
            Scope = searchScope;
            Attributes = attributeList;
        }

        internal string DistinguishedName { get; }
        internal string Filter { get; }
        internal SearchScope Scope { get; }
        internal string[] Attributes { get; }

        internal bool Notifies
        {
            get
            {
                foreach (DirectoryControl control in Controls)
                    if (control.Type == DirectoryNotificationControl.Oid)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// The request's controls for Novell: the notification control becomes syncrepl's refreshAndPersist request
        /// (SEQUENCE { mode ENUMERATED refreshAndPersist(3) }), which slapd knows; AD's own it refuses when critical
        /// </summary>
        internal N.LdapSearchConstraints Constraints()
        {
            var controls = new List<N.LdapControl>();
            foreach (DirectoryControl control in Controls)
            {
                if (control.Type == DirectoryNotificationControl.Oid)
                    controls.Add(new N.LdapControl(SyncRequestOid, true, Ldap.Signed(new byte[] { 0x30, 0x03, 0x0A, 0x01, 0x03 })));
                else
                    controls.Add(new N.LdapControl(control.Type, control.IsCritical, control.GetValue() == null ? null : Ldap.Signed(control.GetValue())));
            }
            var constraints = new N.LdapSearchConstraints { MaxResults = 0, TimeLimit = 0 };
            if (controls.Count > 0)
                constraints.setControls(controls.ToArray());
            return constraints;
        }

        /// <summary>
        /// A found entry as .NET gives it, kept in seen by its entryUUID; a deletion that syncrepl reports (Sync State delete(3)) is given
        /// in AD's shape from the entry seen last (see Deleted), or, if none was seen, with its DN and isDeleted TRUE
        /// </summary>
        internal static SearchResultEntry Entry(N.LdapSearchResult result, Dictionary<string, SearchResultEntry> seen)
        {
            N.LdapEntry found = result.Entry;
            var entry = new SearchResultEntry(Ldap.Dn(found));
            foreach (N.LdapAttribute attribute in found.getAttributeSet())
            {
                sbyte[][] raw = attribute.ByteValueArray;
                var values = new object[raw.Length];
                for (int i = 0; i < raw.Length; i++)
                    values[i] = Ldap.Bytes(raw[i]);
                entry.Attributes.Add(new DirectoryAttribute(N.LdapAttribute.getBaseName(attribute.Name), values));
            }

            foreach (N.LdapControl control in result.Controls ?? new N.LdapControl[0])
            {
                // SEQUENCE { state ENUMERATED, entryUUID OCTET STRING, cookie OCTET STRING OPTIONAL }
                byte[] value = control.ID == SyncStateOid ? Ldap.Bytes(control.getValue()) : null;
                if (value == null || value.Length < 5)
                    continue;
                int at = 2 + ((value[1] & 0x80) != 0 ? value[1] & 0x7F : 0);
                string uuid = BitConverter.ToString(value, at + 5, value[at + 4]); // entryUUID, the OCTET STRING after the state
                if (value[at] != 0x0A || value[at + 2] != 3)
                    seen[uuid] = entry;
                else if (seen.TryGetValue(uuid, out SearchResultEntry last))
                    return Deleted(last);
                else if (!entry.Attributes.Contains("isdeleted"))
                    entry.Attributes.Add(new DirectoryAttribute("isDeleted", new object[] { Text.Encoding.UTF8.GetBytes("TRUE") }));
            }
            return entry;
        }

        /// <summary>
        /// A deleted entry as AD's change notification gives it, from its attributes last seen: its objectClass, objectGUID, objectSid and
        /// uSNCreated, isDeleted TRUE, its RDN attribute (cn, ou) and name with the one value "&lt;name&gt;\nDEL:&lt;guid&gt;", and uSNChanged above
        /// its last uSNCreated and uSNChanged
        /// </summary>
        private static SearchResultEntry Deleted(SearchResultEntry last)
        {
            var kept = last.Attributes.Values.Cast<DirectoryAttribute>().ToDictionary(a => a.Name, StringComparer.OrdinalIgnoreCase);
            string First(string name) => kept.TryGetValue(name, out DirectoryAttribute a) ? Text.Encoding.UTF8.GetString((byte[])a.Cast<object>().First()) : null;
            object[] Value(string text) => new object[] { Text.Encoding.UTF8.GetBytes(text) };

            var deleted = new SearchResultEntry(last.DistinguishedName);
            foreach (string name in new[] { "objectClass", "objectGUID", "objectSid", "uSNCreated" })
                if (kept.TryGetValue(name, out DirectoryAttribute attribute))
                    deleted.Attributes.Add(attribute);
            string rdn = last.DistinguishedName.Substring(0, last.DistinguishedName.IndexOf('=')).Trim();
            string guid = kept.TryGetValue("objectGUID", out DirectoryAttribute objectGuid) ? new Guid((byte[])objectGuid.Cast<object>().First()).ToString() : "";
            string rdnName = kept.TryGetValue(rdn, out DirectoryAttribute named) ? named.Name : rdn.ToLowerInvariant();
            deleted.Attributes.Add(new DirectoryAttribute(rdnName, Value($"{First(rdn)}\nDEL:{guid}")));
            deleted.Attributes.Add(new DirectoryAttribute("name", Value($"{First("name") ?? First(rdn)}\nDEL:{guid}")));
            long usn = Math.Max(long.Parse(First("uSNCreated") ?? "0"), long.Parse(First("uSNChanged") ?? "0"));
            deleted.Attributes.Add(new DirectoryAttribute("uSNChanged", Value((usn + 1).ToString())));
            deleted.Attributes.Add(new DirectoryAttribute("isDeleted", Value("TRUE")));
            return deleted;
        }

        /// <summary>
        /// Whether the message is syncrepl's Sync Info refreshDelete [1] or refreshPresent [2] with refreshDone (TRUE unless given):
        /// the end of the refresh phase
        /// </summary>
        internal static bool RefreshDone(N.LdapIntermediateResponse response)
        {
            if (response.getID() != SyncInfoOid || response.getValue() == null)
                return false;
            byte[] value = Ldap.Bytes(response.getValue());
            if (value.Length < 2 || (value[0] != 0xA1 && value[0] != 0xA2))
                return false;
            int at = 2 + ((value[1] & 0x80) != 0 ? value[1] & 0x7F : 0);
            while (at + 1 < value.Length)
            {
                byte tag = value[at];
                int length = value[at + 1];
                if (tag == 0x01)
                    return value[at + 2] != 0;
                at += 2 + length;
            }
            return true;
        }
    }

    /// <summary>
    /// The entries that arrived for a request sent with BeginSendRequest
    /// </summary>
    public class PartialResultsCollection : ReadOnlyCollectionBase
    {
        internal PartialResultsCollection(IEnumerable<SearchResultEntry> entries)
        {
            foreach (SearchResultEntry entry in entries)
                InnerList.Add(entry);
        }

        public object this[int index] => InnerList[index];
    }
}
