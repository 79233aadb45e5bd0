using CalmeMex.IE.SsoBho.WebAppInteraction.DataSetInstanceTemplate;
using System.Collections.Generic;
namespace CalmeMex.IE.SsoBho
{
  public class GetUrlBookmarksResponseModel
  {
    /// <summary>
    /// The bookmarks for this domain only
    /// </summary>
    public List<BookmarkDataModel> Bookmarks { get; set; }
    /// <summary>
    /// The bookmarks the need to have a key to only
    /// </summary>
    public List<BookmarkDataModel> BookmarksToValidate { get; set; }
    /// <summary>
    /// The running script if you are NOT on the correct page.
    /// </summary>
    public ExecutingScriptModel ExecutingScript { get; set; }
    /// <summary>
    /// The single bookmark to execute
    /// </summary>
    public BookmarkDataModel BookmarkToExecute { get; set; }
  }
}
