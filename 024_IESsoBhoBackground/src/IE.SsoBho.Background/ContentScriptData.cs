using CalmeMex.IE.SsoBho.Background.WebAppInteraction;
using CalmeMex.IE.SsoBho.Background.WebAppInteraction.DataSetInstanceTemplate;

namespace CalmeMex.IE.SsoBho.Background
{
    /// <summary>What a page's content script gets when it loads (the "RequestContentScriptData" message)</summary>
    public class ContentScriptData
    {
        public bool LoggedIn { get; set; }

        public PluginSettings Settings { get; set; }

        public bool DebugLoggingEnabled { get; set; }

        /// <summary>The site's scripts (form finder exceptions, login and password change scripts), if it has any</summary>
        public DomainScriptCollectionModel Exceptions { get; set; }

        public int DomainRuleTypeId { get; set; }

        public GetUrlBookmarksResponseModel Bookmarks { get; set; }
    }
}
