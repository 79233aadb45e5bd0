/*
 * Presents desktop bookmarks, web bookmarks and SAML app entries from the shared base list as one
 * read-only sequence. Typed filters split the items back out by their data set id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalmeMex.BookmarksList.Events;
using CalmeMex.Model.Common;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Bookmarks;

namespace CalmeMex.BookmarksList
{
	public class AllBookmarksList<DesktopBookmark, WebBookmark> : AbstractBookmarksList<DesktopBookmark, WebBookmark>, IReadOnlyList<IBookmarkModel> 
        where DesktopBookmark: class, IDesktopBookmarkModel, new()
        where WebBookmark: class, IWebBookmarkModel, new()
	{
		public AllBookmarksList(IApiClient2 apiClient2, IEncryptionMethods encryptionMethods, IUpdateEvents updateEvents, ILogger logger): base(apiClient2, encryptionMethods, updateEvents, logger)
		{

		}

        /// <summary>
        /// A new list is built on every read, so a caller that alters the returned list does not
        /// change what later reads return.
        /// </summary>
        protected override List<int> DataSetIds
        {
            get { return new List<int>() { DataSetId.UserSamlApp, DataSetId.WebBookmark, DataSetId.DesktopBookmark }; }
        }

        /// <summary>
        /// Add and Replace pass straight to the base class's generic handlers and return their task
        /// unchanged.
        /// </summary>
        public Task<bool> Add(IBookmarkModel item)
		{
            return this.GenericAdd(item);
		}

		public Task<bool> Replace(int index, IBookmarkModel item)
		{
            return this.GenericReplace(index, item);
		}

		public IEnumerator<IBookmarkModel> GetEnumerator()
		{
			return Items.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return Items.GetEnumerator();
		}

		public IEnumerable<DesktopBookmark> DesktopBookmarks()
		{
			// Cast throws InvalidCastException during enumeration if an item carrying the desktop
			// id is not a DesktopBookmark.
			return Items.Where(o => o.DataSetId == DataSetId.DesktopBookmark).Cast<DesktopBookmark>();
		}

		public IEnumerable<WebBookmark> WebBookmarks()
		{
			// SAML apps are grouped with web bookmarks, so items with either id must be
			// WebBookmark instances or the cast fails while enumerating.
			return Items.Where(o => o.DataSetId == DataSetId.UserSamlApp || o.DataSetId == DataSetId.WebBookmark).Cast<WebBookmark>();
		}
	}
}
