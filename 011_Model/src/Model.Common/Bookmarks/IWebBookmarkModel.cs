/*
 * Extends the bookmark contract with web fields: the URL, tags, a previous password and two
 * auto-submit switches.
 */
namespace CalmeMex.Model.Common.Bookmarks
{
    public interface IWebBookmarkModel : IBookmarkModel
    {
        bool SkipAutoSubmit { get; set; }
        bool AutoSubmit { get; set; }
        string PreviousPassword { get; set; }
        string Tags { get; set; }
        string URL { get; set; }
    }
}
