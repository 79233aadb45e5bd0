using System.Threading.Tasks;
using Android.App;
using Android.Content;
using CalmeMex.Common;
using CalmeMex.Common.Models;
using CalmeMex.Common.WebAppInteraction;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Enumerations;

namespace CalmeMex.Android.Activities
{
    /// <summary>
    /// The bookmark list screen (absent from the repository): only what BookmarksAdapter calls. Using a bookmark copies its password
    /// (PASSWORD_COPIED) and audits the use with the cloud; the screen that would show its details (INFO_RETRIEVED) is not here, so
    /// that use is audited only.
    /// </summary>
    public class BookmarksActivity : Activity
    {
        public async Task UseBookmark(Bookmark bookmark, AuditAction action)
        {
            var app = (App)Application;

            if (action == AuditAction.PASSWORD_COPIED)
            {
                var clipboard = (ClipboardManager)GetSystemService(ClipboardService);
                clipboard.PrimaryClip = ClipData.NewPlainText(bookmark.DisplayName, bookmark.Password);
            }

            if (!await Audit.SendAuditMessage(new ApiClient2(Session.ServiceUri, false), app.Session, bookmark.DisplayName, bookmark, action))
                await app.AssertSessionIsValid(this);
        }
    }
}
