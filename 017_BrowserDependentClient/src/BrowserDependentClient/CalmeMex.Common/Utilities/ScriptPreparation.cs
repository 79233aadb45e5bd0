/*
 * Fills a script template with a bookmark's credentials and notes, and with any site-specific
 * scripts found for the page's location. Prepare looks the location up in the site exception
 * dictionary by authority, then by host. It turns the first login script and every form finder
 * script into single-quoted JavaScript literals using JavaScriptStringEscape, then substitutes
 * them for fixed placeholder words in the source script.
 */
using System.Text;
using CalmeMex.Common.WebAppInteraction;
using CalmeMex.Common.WebAppInteraction.DataSetInstanceTemplate;
using CalmeMex.Model.Common.Bookmarks;

namespace CalmeMex.Common.Utilities
{
	public static class ScriptPreparation
	{
		/// <summary>
		/// Backslashes are escaped first so the backslashes added for quotes and line breaks aren't
		/// doubled again; for example a'b becomes a\'b.
		/// </summary>
		public static string JavaScriptStringEscape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
		}

        public static string Prepare(string sourceScript, IBookmarkModel bookmark, ContentScriptSiteExceptionDictionary siteExceptions, System.Uri location)
        {
            // Stays the literal text null, so the placeholder becomes a JavaScript null when no
            // login script applies.
            string loginScript = "null";
            StringBuilder formFinderExceptionScripts = new StringBuilder();
            DomainScriptCollectionModel exceptionCollection = null;

            // Authority includes a non-default port, so a port-specific entry wins over one for
            // the bare host.
            if (siteExceptions.TryGetValue(location.Authority, out exceptionCollection) || siteExceptions.TryGetValue(location.Host, out exceptionCollection))
            {
                if (exceptionCollection.LoginScripts.Count > 0)
                {
                    ScriptModel model = exceptionCollection.LoginScripts[0].RootScript();

                    if (model != null && !string.IsNullOrWhiteSpace(model.Content))
                    {
                        string content = JavaScriptStringEscape(model.Content);
                        loginScript = "'" + content.Replace("\n", " ").Trim() + "'";
                    }
                }

                foreach (DomainScriptModel scriptModel in exceptionCollection.FormFinderExceptionScripts)
                {
                    ScriptModel model = scriptModel.RootScript();

                    if (model != null && !string.IsNullOrWhiteSpace(model.Content))
                    {
                        string content = JavaScriptStringEscape(model.Content);
                        formFinderExceptionScripts.Append("'" + content.Replace("\n", " ").Trim() + "',");
                    }
                }
            }

            // Each literal was appended with a trailing comma; trimming the last one gives
            // 'a','b', or an empty string when nothing matched.
            string formFinders = formFinderExceptionScripts.ToString().TrimEnd(',');

            return sourceScript.
                Replace("UsernameGoesHere", JavaScriptStringEscape(bookmark.Username)).
                Replace("PasswordGoesHere", JavaScriptStringEscape(bookmark.Password)).
                Replace("NotesGoHere", JavaScriptStringEscape(bookmark.Notes)).
                Replace("LoginScriptGoesHere", loginScript).
                Replace("FormFinderScriptsGoHere", formFinders);
        }
    }
}
