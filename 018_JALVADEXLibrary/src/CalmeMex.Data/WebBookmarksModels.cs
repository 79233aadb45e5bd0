/*
 * Adds web-specific fields to bookmarks and provides a list of data sets 95 and 99 that hides the
 * base indexer, Add, Replace and enumerator behind versions typed as T.
 */
namespace CalmeMex.Data
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using CalmeMex.Crypto;
    using CalmeMex.Data.Events;
    using CalmeMex.Logging;
    using CalmeMex.Model.Common;

    public class WebBookmarkModel : BookmarkModel, IWebBookmarkModel
    {
        public bool AutoSubmit { get; set; }
        public string PreviousPassword { get; set; }
        public string Tags { get; set; }
        public string URL { get; set; }

        public WebBookmarkModel()
        {
            DataSetId = 99;
        }

    }

    public class WebBookmarksList<T> : BookmarksList<DesktopBookmarkModel, T>
        where T : class, IWebBookmarkModel, new()
    {
        public WebBookmarksList(IApiClient2 apiClient2, IEncryptionMethods encryptionMethods,
            IUpdateEvents updateEvents, ILogger logger) : base(apiClient2, encryptionMethods, updateEvents, logger) { }

        /// <summary>
        /// A new list is built on every read.
        /// </summary>
        protected override List<int> DataSetIds { get { return new List<int>() { 95 /*Windows PC App Bookmark*/, 99 /*Web Bookmark*/ }; } }

        public new T this[int index]
        {
            // Returns null rather than throwing for an item that is not a T.
            get { return Items[index] as T; }
        }

        public new Task<bool> Add(T item)
        {
            return GenericAdd(item);
        }

        public new Task<bool> Replace(int index, T item)
        {
            return GenericReplace(index, item);
        }


        public new IEnumerator<T> GetEnumerator()
        {
            // Unlike the indexer, Cast throws InvalidCastException when enumeration reaches an
            // item that is not a T.
            return Items.Cast<T>().GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator returns the base items without casting them.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return Items.GetEnumerator();
        }
    }
}
