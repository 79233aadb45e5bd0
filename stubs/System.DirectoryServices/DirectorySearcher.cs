// Stand-in for System.DirectoryServices.DirectorySearcher, SearchResultCollection, SearchResult, ResultPropertyCollection and
// ResultPropertyValueCollection (see Ldap.cs): a subtree search under the search root's entry, with AD's spaces in filters accepted,
// paged when PageSize is above 0. Results are read at FindAll/FindOne; CacheResults changes nothing.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Novell.Directory.Ldap;

namespace System.DirectoryServices
{
    public class DirectorySearcher : IDisposable
    {
        private readonly DirectoryEntry _searchRoot;
        private string _filter;

        public DirectorySearcher(DirectoryEntry searchRoot) : this(searchRoot, null)
        {
        }

        public DirectorySearcher(DirectoryEntry searchRoot, string filter)
        {
            _searchRoot = searchRoot;
            Filter = filter;
        }

        public string Filter
        {
            get => _filter;
            set => _filter = string.IsNullOrEmpty(value) ? "(objectClass=*)" : value;
        }

        public int PageSize { get; set; }

        public bool CacheResults { get; set; } = true;

        public StringCollection PropertiesToLoad { get; } = new StringCollection();

        public SearchResultCollection FindAll() => new SearchResultCollection(Search(0));

        public SearchResult FindOne()
        {
            List<SearchResult> results = Search(1);
            return results.Count == 0 ? null : results[0];
        }

        public void Dispose()
        {
        }

        private List<SearchResult> Search(int limit)
        {
            string[] attributes = null;
            if (PropertiesToLoad.Count > 0)
            {
                attributes = new string[PropertiesToLoad.Count];
                PropertiesToLoad.CopyTo(attributes, 0);
            }

            LdapConnection connection = _searchRoot.Open();
            try
            {
                var results = new List<SearchResult>();
                foreach (LdapEntry entry in Ldap.Search(connection, _searchRoot.Dn(connection), LdapConnection.SCOPE_SUB, Ldap.Normalize(Filter), attributes, PageSize, limit))
                {
                    Dictionary<string, object[]> found = Ldap.Attributes(entry);
                    results.Add(new SearchResult(_searchRoot, Ldap.Dn(entry), found, attributes == null));
                }
                return results;
            }
            catch (LdapException e) when (e.ResultCode == LdapException.FILTER_ERROR)
            {
                throw new ArgumentException($"The {Filter} search filter is invalid.", e);
            }
            catch (LdapException e)
            {
                throw Ldap.Error(e);
            }
            finally
            {
                Ldap.Close(connection);
            }
        }
    }

    public class SearchResultCollection : IEnumerable, IDisposable
    {
        private readonly List<SearchResult> _results;

        internal SearchResultCollection(List<SearchResult> results)
        {
            _results = results;
        }

        public int Count => _results.Count;

        public IEnumerator GetEnumerator() => _results.GetEnumerator();

        public void Dispose()
        {
        }
    }

    public class SearchResult
    {
        private readonly DirectoryEntry _searchRoot;
        private readonly string _dn;
        private readonly Dictionary<string, object[]> _attributes;

        internal SearchResult(DirectoryEntry searchRoot, string dn, Dictionary<string, object[]> attributes, bool allAttributes)
        {
            _searchRoot = searchRoot;
            _dn = dn;
            _attributes = allAttributes ? attributes : null;
            Properties = new ResultPropertyCollection(attributes);
        }

        public ResultPropertyCollection Properties { get; }

        /// <summary>
        /// The found object's entry, on the search root's server with its credentials
        /// </summary>
        public DirectoryEntry GetDirectoryEntry() => _searchRoot.Other(_dn, _attributes);
    }

    public class ResultPropertyCollection
    {
        private readonly Dictionary<string, object[]> _attributes;

        internal ResultPropertyCollection(Dictionary<string, object[]> attributes)
        {
            _attributes = attributes;
        }

        public ResultPropertyValueCollection this[string name] =>
            new ResultPropertyValueCollection(_attributes.TryGetValue(name, out object[] values) ? values : new object[0]);
    }

    public class ResultPropertyValueCollection : ReadOnlyCollectionBase
    {
        internal ResultPropertyValueCollection(object[] values)
        {
            InnerList.AddRange(values);
        }

        public object this[int index] => InnerList[index];
    }
}
