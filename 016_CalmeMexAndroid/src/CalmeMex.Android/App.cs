/*
 * Android application object that holds the app-wide state: the session, the SignalR hub
 * connection, the update-event proxy, the bookmarks list and the site exceptions, with the last
 * two sharing one API client. On construction it also starts a background task that deletes cached
 * "*.urlimage" files from the personal folder. StartSignalR replaces any live hub connection with
 * a new one to the messaging hub and binds it to UpdateEvents. AssertSessionIsValid and LogOut
 * clear the session, stop the hub in the background, and restart the app at IntermediateActivity
 * with the activity stack cleared.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using A = Android;
using AA = Android.App;
using AC = Android.Content;
using Microsoft.AspNetCore.SignalR.Client;
using CalmeMex.Android.Activities;
using CalmeMex.BookmarksList;
using CalmeMex.BookmarksList.Events;
using CalmeMex.Common;
using CalmeMex.Common.Models;
using CalmeMex.Common.WebAppInteraction;
using CalmeMex.Crypto;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Extensions;
using CalmeMex.Model.Common.UserMessagingHub;

namespace CalmeMex.Android
{
    [AA.Application(Debuggable = false)]
    public class App : AA.Application
    {
        /// <summary>
        /// One client instance is passed to both Bookmarks and SiteExceptions, so both use the same
        /// service connection settings.
        /// </summary>
        private readonly ApiClient2 _apiClient2;

        public Session Session { get; private set; }

        public HubConnection HubConnection { get; set; }

        public HubProxyUpdateEvents UpdateEvents { get; private set; }

        public WebBookmarksList<Bookmark> Bookmarks { get; private set; }

        public ContentScriptSiteExceptionDictionary SiteExceptions { get; private set; }

        public App(IntPtr handle, A.Runtime.JniHandleOwnership ownerShip)
            : base(handle, ownerShip)
        {
            _apiClient2 = new ApiClient2(Session.ServiceUri, false);

            Session = new Session();
            UpdateEvents = new HubProxyUpdateEvents(true);
            Bookmarks = new WebBookmarksList<Bookmark>(_apiClient2, new EncryptionMethods(), UpdateEvents, new NullLogger());
            SiteExceptions = new ContentScriptSiteExceptionDictionary(_apiClient2);

            // The deletion runs off the constructor's thread, and any exception is swallowed so
            // that file problems never block start-up.
            var task = new Task(() =>
            {
                try
                {
                    var dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    var files = Directory.GetFiles(dir, "*.urlimage").ToList();
                    foreach (var file in files)
                        File.Delete(file);
                }
                catch
                {
                }
            });
            task.Start();
        }

        public async Task AssertSessionIsValid(AA.Activity activity)
        {
            var testedAndIsValid = await Session.TestSession().TimeoutAfter(Session.Timeout);
            if (!testedAndIsValid)
            {
                // The task is started but never awaited, so the session is cleared without waiting
                // for the hub to stop, and any exception from stopping is discarded.
                var task = new Task(async () =>
                {
                    try
                    {
                        await HubConnection.StopAsync();
                        await HubConnection.DisposeAsync();
                    }
                    catch
                    {
                    }
                });
                task.Start();

                Session.Clear();

                activity.RunOnUiThread(() =>
                {
                    var intent = new AC.Intent(activity, typeof(IntermediateActivity));

                    // NewTask with ClearTask removes the existing activities, so Back cannot
                    // return to screens of the invalid session.
                    intent.SetFlags(
                        AC.ActivityFlags.NewTask
                        | AC.ActivityFlags.ClearTask);

                    activity.StartActivity(intent);
                });
            }
        }

        public async Task StartSignalR()
        {
            // Only a connection that is not already Disconnected is stopped and disposed before it
            // is replaced.
            if (HubConnection != null && HubConnection.State != HubConnectionState.Disconnected)
            {
                await HubConnection.StopAsync();
                await HubConnection.DisposeAsync();
            }

            var url = Session.MessagingHubUri.ToString().TrimEnd('/') + "/UserMessagingHub";
            var builder = new UriBuilder(url);
            builder.Query = UserMessagingHubParameters.GenerateQueryString(Session.SessionIdentifier, Session.SystemUserIdentifier, Session.UserSessionId, CryptoUtils.GenerateSignalRAuthenticationSignature);
            var uri = builder.Uri;

            HubConnection = new HubConnectionBuilder()
                .WithUrl(uri)
                .Build();
            // UpdateEvents is pointed at the new connection before StartAsync runs.
            UpdateEvents.SetProxy(HubConnection);

            // The captured local lets the Closed handler check whether its connection is still the
            // current one. A null error or a replaced connection means no reconnect, and a failed
            // reconnect is not retried.
            var connection = HubConnection;
            HubConnection.Closed += async (error) =>
            {
                if (error == null || connection != HubConnection)
                    return;
                try
                {
                    await connection.StartAsync();
                }
                catch
                {
                }
            };

            await HubConnection.StartAsync();
        }

        public void LogOut()
        {
            Session.Clear();

            Task.Factory.StartNew(async () =>
            {
                try
                {
                    await HubConnection.StopAsync();
                    await HubConnection.DisposeAsync();
                }
                catch
                {
                }
            });

            // The intent is started from the application context, so the NewTask flag is needed
            // here.
            var intent = new AC.Intent(this, typeof(IntermediateActivity));

            intent.SetFlags(
                AC.ActivityFlags.NewTask
                | AC.ActivityFlags.ClearTask);

            StartActivity(intent);
        }
    }
}
