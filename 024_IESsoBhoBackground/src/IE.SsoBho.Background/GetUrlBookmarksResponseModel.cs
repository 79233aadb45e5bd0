/*
 * Groups the results of a URL bookmark lookup: every matching bookmark, the single bookmarks to
 * validate, execute or already logged in, and any executing script.
 */
using System.Collections.Generic;
using CalmeMex.IE.SsoBho.Background.WebAppInteraction;

namespace CalmeMex.IE.SsoBho.Background {
	public class GetUrlBookmarksResponseModel {
		public List<BookmarkDataModel> Bookmarks { get; set; }
		public BookmarkDataModel BookmarkToValidate { get; set; }
		public WebAppInteraction.DataSetInstanceTemplate.ExecutingScriptModel ExecutingScript { get; set; }
		public BookmarkDataModel BookmarkToExecute { get; set; }
		public BookmarkDataModel LoggedInBookmark { get; set; }
		public BookmarkDataModel BookmarkExecutionToValidate { get; set; }
	}
}
