// Stand-in for System.DirectoryServices.Protocols (Mono's throws NotImplementedException): DirectoryAttribute (an LDAP attribute, its name
// and its raw values), SearchResultAttributeCollection and SearchResultEntry.
using System.Collections;
using System.Text;

namespace System.DirectoryServices.Protocols
{
    public class DirectoryAttribute : CollectionBase
    {
        public DirectoryAttribute(string name, params object[] values)
        {
            Name = name;
            foreach (object value in values) InnerList.Add(value);
        }

        public string Name { get; set; }

        /// <summary>
        /// A value as text when it is UTF-8, else its bytes
        /// </summary>
        public object this[int index]
        {
            get
            {
                object value = InnerList[index];
                if (!(value is byte[] bytes)) return value;
                try
                {
                    return new UTF8Encoding(false, true).GetString(bytes);
                }
                catch (ArgumentException)
                {
                    return bytes;
                }
            }
        }
    }

    /// <summary>
    /// The attributes of a search result entry by name
    /// </summary>
    public class SearchResultAttributeCollection : DictionaryBase
    {
        public ICollection Values => Dictionary.Values;

        internal void Add(DirectoryAttribute attribute) => Dictionary.Add(attribute.Name.ToLowerInvariant(), attribute);

        internal bool Contains(string name) => Dictionary.Contains(name.ToLowerInvariant());
    }

    /// <summary>
    /// One entry that a search found
    /// </summary>
    public class SearchResultEntry
    {
        internal SearchResultEntry(string distinguishedName)
        {
            DistinguishedName = distinguishedName;
        }

        public string DistinguishedName { get; }

        public SearchResultAttributeCollection Attributes { get; } = new SearchResultAttributeCollection();
    }
}
