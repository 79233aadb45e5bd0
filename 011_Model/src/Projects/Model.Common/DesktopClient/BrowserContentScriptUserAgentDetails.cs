/*
 * Carries a user agent string together with a page URL.
 */
namespace CalmeMex.Model.Common.DesktopClient
{
    public class BrowserContentScriptUserAgentDetails
    {
        public string UserAgent { get; set; }
        public string Url { get; set; }
    }
}
