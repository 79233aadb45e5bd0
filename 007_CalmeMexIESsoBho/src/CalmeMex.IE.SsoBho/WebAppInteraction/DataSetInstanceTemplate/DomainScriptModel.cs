/*
 * Builds a tree of auto-type scripts from a template child action and all its descendants,
 * flattened into one dictionary keyed by caption title, and keeps pointers to the root entry and
 * the currently selected one. The constructor fills the dictionary depth-first and points both
 * pointers at the root. CurrentScript and CanRunOnUrl then read whichever entry CurrentPointer
 * names, and ResetExecution moves that pointer back to the root. Independent copies are made by a
 * JSON round trip.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;

namespace CalmeMex.IE.SsoBho.WebAppInteraction.DataSetInstanceTemplate
{
    public class DomainScriptModel
    {
        public Dictionary<string, ScriptModel> Scripts { get; set; }
        public string CurrentPointer { get; set; }
        public string RootPointer { get; set; }
        public string ExecutingTabId { get; set; }
        public BookmarkDataModel ExecutingBookmark { get; set; }

        /// <summary>
        /// Returns null when RootPointer names no key, because TryGetValue leaves the out value at
        /// its default.
        /// </summary>
        public ScriptModel RootScript()
        {
            ScriptModel scriptModel = null;
            Scripts.TryGetValue(RootPointer, out scriptModel);
            return scriptModel;
        }


        /// <summary>
        /// Same lookup as RootScript, but through CurrentPointer, which ResetExecution returns to
        /// the root.
        /// </summary>
        public ScriptModel CurrentScript()
        {
            ScriptModel scriptModel = null;
            Scripts.TryGetValue(CurrentPointer, out scriptModel);
            return scriptModel;
        }

        public bool CanRunOnUrl(string url)
        {
            //Sanitize the url passed in

            if (url.Contains("?"))
                url = url.Split('?')[0];
            if (url.Contains("#"))
                url = url.Split('#')[0];
            if (url[url.Length - 1] == '/')
                url = url.Substring(0, url.Length - 1);


            return (string.IsNullOrEmpty(CurrentScript().Url) || CurrentScript().Url.ToLower().IndexOf(url.ToLower()) != -1);
        }

        /// <summary>
        /// Dictionary.Add throws if two actions anywhere in the tree share a caption title.
        /// </summary>
        public DomainScriptModel(TemplateChildActionModel tcam, DataSetInstanceTemplateModel dsitm)
        {
            Scripts = new Dictionary<string, ScriptModel>();
            Scripts.Add(tcam.CaptionTitle, new ScriptModel()
            {
                Content = tcam.AutoTypeExpression,
                Url = tcam.URI,
                Completed = false
            });

            CurrentPointer = tcam.CaptionTitle;
            RootPointer = tcam.CaptionTitle;

            PushChildrenScripts(tcam, dsitm);
        }

        /// <summary>
        /// Json.NET uses this constructor when deserializing, for example in GetDeepClone, and then
        /// fills the properties through their setters.
        /// </summary>
        [JsonConstructor]
        private DomainScriptModel()
        {
        }

        /// <summary>
        /// Copies only the pointers and the dictionary reference, so both instances share one
        /// Scripts dictionary; ExecutingTabId and ExecutingBookmark stay null.
        /// </summary>
        public DomainScriptModel(DomainScriptModel model)
        {
            Scripts = model.Scripts;
            CurrentPointer = model.CurrentPointer;
            RootPointer = model.RootPointer;
        }

        /// <summary>
        /// Recurses depth-first: each child is added, then all of its descendants, before the next
        /// sibling.
        /// </summary>
        public void PushChildrenScripts(TemplateChildActionModel rootTcam, DataSetInstanceTemplateModel dsitm)
        {
            var children = rootTcam.GetChildrenTemplateChildActions(dsitm);
            
            foreach (var child in children)
            {
                Scripts.Add(child.CaptionTitle, new ScriptModel()
                {
                    Content = child.AutoTypeExpression,
                    Url = child.URI,
                    Completed = false
                });
                
                PushChildrenScripts(child, dsitm);
            }
               
        }

        /// <summary>
        /// Unlike the copy constructor, serializing and reading back gives a separate dictionary
        /// and separate ScriptModel instances.
        /// </summary>
        public DomainScriptModel GetDeepClone()
        {
            string json = JsonConvert.SerializeObject(this);
            return JsonConvert.DeserializeObject<DomainScriptModel>(json);
        }

        public void ResetExecution()
        {
            CurrentPointer = RootPointer;
            ExecutingTabId = null;
        }

        public bool ExecuteScript(string tabId, BookmarkDataModel bm)
        {
            // The tab id and bookmark are set on the clone rather than on this instance, and the
            // method returns true on every path.
            var result = GetDeepClone();
            result.ExecutingTabId = tabId;
            result.ExecutingBookmark = bm;
            return true;
        }
    }

    /// <summary>
    /// Takes a snapshot of the current script's content and Url plus the bookmark; when
    /// CurrentPointer names no script, Script and Url stay null.
    /// </summary>
    public class ExecutingScriptModel
    {
        public BookmarkDataModel ExecutingBookmark { get; set; }
        public string Script { get; set; }
        public string Url { get; set; }

        public ExecutingScriptModel(DomainScriptModel script)
        {
            if (script.CurrentScript() != null)
            {
                Script = script.CurrentScript().Content;
                Url = script.CurrentScript().Url;
            }
            ExecutingBookmark = script.ExecutingBookmark;
        }
    }


}
