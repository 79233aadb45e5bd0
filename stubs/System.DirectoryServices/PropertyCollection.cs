// Stand-in for System.DirectoryServices.PropertyCollection and PropertyValueCollection (see Ldap.cs): a directory entry's attributes,
// read from the server when first asked for; names are case-insensitive, an absent one has no values. Enumerating gives
// DictionaryEntry (name, PropertyValueCollection) as .NET's does. Values are strings, or byte[] for binary attributes.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace System.DirectoryServices
{
    public class PropertyCollection : IDictionary
    {
        private readonly DirectoryEntry _entry;
        private Dictionary<string, object[]> _attributes;

        internal PropertyCollection(DirectoryEntry entry, Dictionary<string, object[]> attributes)
        {
            _entry = entry;
            _attributes = attributes;
        }

        private Dictionary<string, object[]> Attributes => _attributes ?? (_attributes = _entry.Load());

        public PropertyValueCollection this[string propertyName] =>
            new PropertyValueCollection(propertyName, Attributes.TryGetValue(propertyName, out object[] values) ? values : new object[0]);

        public bool Contains(string propertyName) => Attributes.ContainsKey(propertyName);

        public ICollection Values
        {
            get
            {
                var values = new List<PropertyValueCollection>();
                foreach (KeyValuePair<string, object[]> attribute in Attributes)
                    values.Add(new PropertyValueCollection(attribute.Key, attribute.Value));
                return values;
            }
        }

        public int Count => Attributes.Count;

        public IDictionaryEnumerator GetEnumerator()
        {
            var all = new ListDictionary(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, object[]> attribute in Attributes)
                all.Add(attribute.Key, new PropertyValueCollection(attribute.Key, attribute.Value));
            return all.GetEnumerator();
        }

        object IDictionary.this[object key]
        {
            get => this[(string)key];
            set => throw new NotSupportedException();
        }

        ICollection IDictionary.Keys => new List<string>(Attributes.Keys);

        bool IDictionary.IsReadOnly => true;

        bool IDictionary.IsFixedSize => true;

        bool IDictionary.Contains(object key) => Contains((string)key);

        void IDictionary.Add(object key, object value) => throw new NotSupportedException();

        void IDictionary.Clear() => throw new NotSupportedException();

        void IDictionary.Remove(object key) => throw new NotSupportedException();

        object ICollection.SyncRoot => this;

        bool ICollection.IsSynchronized => false;

        void ICollection.CopyTo(Array array, int index)
        {
            foreach (object value in Values)
                array.SetValue(value, index++);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class PropertyValueCollection : CollectionBase
    {
        internal PropertyValueCollection(string propertyName, object[] values)
        {
            PropertyName = propertyName;
            InnerList.AddRange(values);
        }

        public string PropertyName { get; }

        /// <summary>
        /// null without values, the value when there is one, else all of them as object[]
        /// </summary>
        public object Value => Count == 0 ? null : Count == 1 ? InnerList[0] : InnerList.ToArray();
    }
}
