/*
 * Keeps a tree of scripts flattened into one dictionary keyed by caption title, with two string
 * keys marking the root entry and the current entry. The main constructor stores the root action's
 * script and then recursively adds every descendant action, so caption titles must be unique
 * across the whole tree. CanRunOnUrl normalises a page URL and tests it against the current
 * script's Url. ExecutingScriptModel copies the current script's content and Url, plus the
 * bookmark, out of a DomainScriptModel, and ScriptModel is the record kept for each dictionary
 * entry.
 */
using CalmeMex.Model.Common.Bookmarks;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CalmeMex.IE.SsoBho.Background.WebAppInteraction.DataSetInstanceTemplate
{
    public class DomainScriptModel
    {
        // use Pointers because in .Net dictionary returns the object and not the pointer to it. 
        public Dictionary<string, ScriptModel> Scripts { get; set; }

        public string CurrentPointer { get; set; }

        public string RootPointer { get; set; }

        public string ExecutingTabId { get; set; }

        public BookmarkDataModel ExecutingBookmark { get; set; }

        public ScriptModel RootScript()
        {
            ScriptModel tmp = null;
            // TryGetValue leaves tmp null when no entry has this key, but a null RootPointer makes
            // it throw ArgumentNullException.
            Scripts.TryGetValue(RootPointer, out tmp);
            return tmp;
        }

        public ScriptModel CurrentScript()
        {
            ScriptModel tmp = null;
            Scripts.TryGetValue(CurrentPointer, out tmp);
            return tmp;
        }

        /// <summary>
        /// CurrentScript() must resolve to an entry, because its Url is read without a null check.
        /// </summary>
        public bool CanRunOnUrl(string url)
        {
            if (url.Contains("?"))
            {
                url = url.Split('?')[0];
            }

            if (url.Contains("#"))
            {
                url = url.Split('#')[0];
            }

            if (url.Length > 0 && url[url.Length - 1] == '/')
            {
                url = url.Substring(0, url.Length - 1);
            }

            return string.IsNullOrEmpty(CurrentScript().Url) ||
                   CurrentScript().Url.ToLower().IndexOf(url.ToLower()) != -1;
        }

        public DomainScriptModel(TemplateChildActionModel tcam, DataSetInstanceTemplateModel dsitm)
        {
            Scripts = new Dictionary<string, ScriptModel>();
            // Dictionary.Add throws on a duplicate key, so a descendant sharing the root's title
            // fails here or in PushChildrenScripts.
            Scripts.Add(tcam.CaptionTitle, new ScriptModel { Content = tcam.AutoTypeExpression, Url = tcam.URI, Completed = false });
            CurrentPointer = tcam.CaptionTitle;
            RootPointer = tcam.CaptionTitle;
            PushChildrenScripts(tcam, dsitm);
        }

        [JsonConstructor]
        private DomainScriptModel()
        {
        }

        public DomainScriptModel(DomainScriptModel model)
        {
            // The dictionary instance is shared rather than copied, so script changes show in both
            // objects; ExecutingTabId and ExecutingBookmark are not carried over.
            Scripts = model.Scripts;
            CurrentPointer = model.CurrentPointer;
            RootPointer = model.RootPointer;
        }

        public void PushChildrenScripts(TemplateChildActionModel rootTcam, DataSetInstanceTemplateModel dsitm)
        {
            foreach (var item in rootTcam.GetChildrenTemplateChildActions(dsitm))
            {
                Scripts.Add(item.CaptionTitle, new ScriptModel { Content = item.AutoTypeExpression, Url = item.URI, Completed = false });
                PushChildrenScripts(item, dsitm);
            }
        }

        public DomainScriptModel GetDeepClone()
        {
            // Round-tripping through JSON, via the private constructor, gives a copy with its own
            // dictionary and ScriptModel objects, including the tab id and bookmark.
            return JsonConvert.DeserializeObject<DomainScriptModel>(JsonConvert.SerializeObject(this));
        }

        public void ResetExecution()
        {
            // ExecutingBookmark is left as it was.
            CurrentPointer = RootPointer;
            ExecutingTabId = null;
        }

        public bool ExecuteScript(string tabId, BookmarkDataModel bm)
        {
            //Kick off execution of the script
            var executingScript = GetDeepClone();
            // The tab and bookmark are set on the clone, so this instance's own fields stay
            // unchanged.
            executingScript.ExecutingTabId = tabId;
            executingScript.ExecutingBookmark = bm;
            return true;
        }

    }



    public class ExecutingScriptModel
    {
        public BookmarkDataModel ExecutingBookmark { get; set; }
        public string Script { get; set; }
        public string Url { get; set; }

        public ExecutingScriptModel(DomainScriptModel script)
        {
            // When the current pointer has no entry, Script and Url stay null, but the bookmark is
            // still copied.
            if (script.CurrentScript() != null)
            {
                Script = script.CurrentScript().Content;
                Url = script.CurrentScript().Url;
            }
            ExecutingBookmark = script.ExecutingBookmark;
        }
    }

    public class ScriptModel
    {
        public string Url { get; set; }
        public string Content { get; set; }
        public bool Completed { get; set; }
    }

}
