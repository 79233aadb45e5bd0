using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Widget;
using CalmeMex.Android;
using CalmeMex.Android.Activities;
using CalmeMex.BookmarksList;
using CalmeMex.Common;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;

namespace AndroidExample
{
    /// <summary>
    /// Android's part for 016: it creates App as Android creates the Application (its handle constructor), with Session.ServiceUri and
    /// Session.MessagingHubUri at the cloud (arguments: API URL, hubs' URL, a session and the user's passphrase); the login screen's part
    /// puts the session's login result (account/GetLoginResultFromSession) in App.Session; then it calls App as the activities do:
    /// AssertSessionIsValid with that session and with an unknown one, App.Bookmarks initialised and shown through BookmarksAdapter,
    /// StartSignalR, and the rows again once a notice from the hub changes App.Bookmarks (it waits a minute for one).
    /// </summary>
    internal static class Program
    {
        /// <summary>The screen the activities' calls come from: it shows the intents App asks it to start</summary>
        private sealed class HostActivity : BookmarksActivity
        {
            public override void StartActivity(Intent intent) => Console.WriteLine($"Android: start {intent.Component.ClassName} ({intent.Flags})");
        }

        private static async Task Main(string[] args)
        {
            Session.ServiceUri = new Uri(args.Length > 0 ? args[0] : "http://127.0.0.1:5999/");
            Session.MessagingHubUri = new Uri(args.Length > 1 ? args[1] : "http://127.0.0.1:5998/");
            string sessionIdentifier = args.Length > 2 ? args[2] : "13746176-99e1-47bb-9bfe-df2eb3ce11c1";
            string passphrase = args.Length > 3 ? args[3] : "Alice vault passphrase";

            var app = new App(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            var activity = new HostActivity();

            var login = await new ApiClient2(Session.ServiceUri, false).FetchAsync<RequestMessageBaseParametersV3, ApiBaseResponse<LoginResult3>>(
                "/api/v3/account/GetLoginResultFromSession", new RequestMessageBaseParametersV3 { SessionIdentifier = sessionIdentifier });
            if (!login.Successful)
            {
                Console.WriteLine($"No login result for session {sessionIdentifier}: {login.Result}");
                return;
            }
            LoginResult3 result = login.Payload;

            LogIn(app, result);
            await app.AssertSessionIsValid(activity);
            Console.WriteLine($"Session {sessionIdentifier}: {(app.Session.SessionIdentifier == null ? "cleared" : "kept")}, user {result.UserName}");

            app.Session.SessionIdentifier = Guid.NewGuid().ToString();
            await app.AssertSessionIsValid(activity);
            Console.WriteLine($"Unknown session: {(app.Session.SessionIdentifier == null ? "cleared" : "kept")}");

            LogIn(app, result);
            bool ready = await app.Bookmarks.Initialise(new IdentificationBundle(result.User.AccountId,
                result.User.EncryptedPrivateKey != null ? Convert.FromBase64String(result.User.EncryptedPrivateKey) : null, result.EncryptionVersion,
                result.OrganisationPartyId, Encoding.UTF8.GetString(Convert.FromBase64String(result.OrganisationPublicRsaKey)), result.OrganisationPrivateRsaKey,
                result.User.PartyId, result.UserName, result.SessionIdentifier, result.SystemUserIdentifier, result.UserSessionId), passphrase);
            Console.WriteLine($"Bookmarks ready {ready}{(ready ? string.Empty : $" ({app.Bookmarks.ReadinessReason})")}:");
            PrintRows(app, activity);
            TapFirstPasswordRow(app, activity);

            var changed = new TaskCompletionSource<bool>();
            app.Bookmarks.CollectionChanged += (s, e) => changed.TrySetResult(true);
            await app.StartSignalR();
            Console.WriteLine($"UserMessagingHub: {app.HubConnection.State}; waiting a minute for a notice that changes the bookmarks");

            if (await Task.WhenAny(changed.Task, Task.Delay(TimeSpan.FromMinutes(1))) == changed.Task)
            {
                Console.WriteLine("Bookmarks changed:");
                PrintRows(app, activity);
            }
            else
            {
                Console.WriteLine("No change.");
            }
            await app.HubConnection.DisposeAsync();
        }

        private static void LogIn(App app, LoginResult3 result)
        {
            app.Session.SessionIdentifier = result.SessionIdentifier;
            app.Session.SystemUserIdentifier = result.SystemUserIdentifier;
            app.Session.UserSessionId = result.UserSessionId;
            app.Session.AccountId = result.User.AccountId;
            app.Session.SystemUserId = result.SystemUserId;
        }

        /// <summary>
        /// A tap on the first row whose bookmark has a password to copy (a SAML app's has none), as Android raises the row's click:
        /// BookmarksActivity.UseBookmark copies it and audits the use (the stand-in prints the audit entry); then the clipboard's text
        /// </summary>
        private static void TapFirstPasswordRow(App app, BookmarksActivity activity)
        {
            var adapter = new BookmarksAdapter(activity, app.Bookmarks.ToList());
            int position = Enumerable.Range(0, adapter.Count).Where(p => !adapter[p].IsSaml).DefaultIfEmpty(-1).First();
            if (position < 0)
                return;
            adapter.GetView(position, null, null).PerformClick();
            var clipboard = (ClipboardManager)activity.GetSystemService(Context.ClipboardService);
            Console.WriteLine($"Tapped {adapter[position].DisplayName}: the clipboard holds {clipboard.PrimaryClip.GetItemAt(0).Text}");
        }

        /// <summary>Each row of the list screen as BookmarksAdapter fills it: title, username, badge</summary>
        private static void PrintRows(App app, BookmarksActivity activity)
        {
            var adapter = new BookmarksAdapter(activity, app.Bookmarks.ToList());
            for (int position = 0; position < adapter.Count; position++)
            {
                var row = adapter.GetView(position, null, null);
                Console.WriteLine($"  {row.FindViewById<TextView>(Resource.Id.TitleText).Text} | {row.FindViewById<TextView>(Resource.Id.SubtitleText).Text} | {row.FindViewById<TextView>(Resource.Id.BadgeText).Text}");
            }
            if (adapter.Count == 0)
                Console.WriteLine("  (no bookmarks)");
        }
    }
}
