using System;
using CalmeMex.BookmarksList;
using CalmeMex.BookmarksList.Events;
using CalmeMex.DesktopAgent.WindowsService.Properties;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Bookmarks;

namespace CalmeMex.DesktopAgent.WindowsService
{
    /// <summary>
    /// The service's state that ServerMessenger reports and keeps: the user's bookmark vault and the manager app's public key
    /// </summary>
    public class GlobalState
    {
        public static GlobalState Instance { get; } = new GlobalState();

        public string ManagerPublicKeyPem { get; set; } = string.Empty;

        public AllBookmarksList<DesktopBookmarkModel, WebBookmarkModel> Bookmarks { get; } = new AllBookmarksList<DesktopBookmarkModel, WebBookmarkModel>(
            new ApiClient2(new Uri(Settings.Default.CalmeMexApiUrl, UriKind.Absolute)), new EncryptionMethods(), new HubProxyUpdateEvents(),
            new EnhancedDesktopLogger(typeof(AllBookmarksList<DesktopBookmarkModel, WebBookmarkModel>)));
    }
}
