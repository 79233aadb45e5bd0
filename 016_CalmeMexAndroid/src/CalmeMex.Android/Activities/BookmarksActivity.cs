using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using CalmeMex.Common.Models;
using CalmeMex.Model.Common.Enumerations;

namespace CalmeMex.Android.Activities
{
    /// <summary>
    /// The bookmark list screen (absent from the repository): only what BookmarksAdapter calls. Its screen cannot exist here,
    /// so using a bookmark (copying its password, or showing its details) is recorded with the audit action it is used for.
    /// </summary>
    public class BookmarksActivity : Activity
    {
        public List<(Bookmark Bookmark, AuditAction Action)> UsedBookmarks { get; } = new List<(Bookmark, AuditAction)>();

        public Task UseBookmark(Bookmark bookmark, AuditAction action)
        {
            lock (UsedBookmarks)
                UsedBookmarks.Add((bookmark, action));
            return Task.CompletedTask;
        }
    }
}
