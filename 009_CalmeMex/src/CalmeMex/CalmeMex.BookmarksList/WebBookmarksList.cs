/*
 * Typed, read-only view of bookmarks kept by AbstractBookmarksList, covering the UserSamlApp and
 * WebBookmark data sets; adding and replacing go through GenericAdd and GenericReplace.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalmeMex.BookmarksList.Events;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Bookmarks;

namespace CalmeMex.BookmarksList
{
    public class WebBookmarksList<T> : AbstractBookmarksList<DesktopBookmarkModel, T>, IReadOnlyList<T> where T : class, IWebBookmarkModel, new()
    {
        public WebBookmarksList(IApiClient2 apiClient2, IEncryptionMethods encryptionMethods,
            IUpdateEvents updateEvents, ILogger logger)
            : base(apiClient2, encryptionMethods, updateEvents, logger)
        {
            DomainMatchingRuleIndexedBookmarks = new Dictionary<string, List<T>>();
        }

        /// <summary>
        /// Builds a new list on every read.
        /// </summary>
        protected override List<int> DataSetIds => new List<int> { DataSetId.UserSamlApp, DataSetId.WebBookmark };

        /// <summary>
        /// `as` yields null for an item that is not a T, whereas the typed enumerator's Cast throws
        /// InvalidCastException for such an item.
        /// </summary>
        public T this[int index] => Items[index] as T;

        public Task<bool> Add(T item)
        {
            return GenericAdd(item);
        }

        public Task<bool> Replace(int index, T item)
        {
            return GenericReplace(index, item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Items.Cast<T>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Returns the items uncast.
            return Items.GetEnumerator();
        }
    }
}
