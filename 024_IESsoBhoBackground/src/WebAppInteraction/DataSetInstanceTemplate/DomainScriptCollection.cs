/*
 * Turns a data-set template into three lists of script models, one per numeric root-script type:
 * 103 goes to FormFinderExceptionScripts, 101 to PasswordChangeScripts and 102 to LoginScripts.
 * The constructor creates empty lists and then calls Populate, which wraps each root script
 * action, together with the whole template, in a DomainScriptModel.
 */
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CalmeMex.IE.SsoBho.Background.WebAppInteraction.DataSetInstanceTemplate
{
    public class DomainScriptCollectionModel
    {

        /// <summary>
        /// Marked JsonIgnore so the background reference stays out of the JSON built from this
        /// model.
        /// </summary>
        [JsonIgnore]
        private BhoBackground Background { get; set; }

        public List<DomainScriptModel> FormFinderExceptionScripts { get; set; }

        public List<DomainScriptModel> LoginScripts { get; set; }

        public List<DomainScriptModel> PasswordChangeScripts { get; set; }

        public List<string> JoinedDomains { get; set; }

        public DomainScriptCollectionModel(DataSetInstanceTemplateModel template, BhoBackground background)
        {
            Background = background;
            FormFinderExceptionScripts = new List<DomainScriptModel>();
            LoginScripts = new List<DomainScriptModel>();
            PasswordChangeScripts = new List<DomainScriptModel>();
            JoinedDomains = new List<string>();
            // Populate must run after the lists are created, because it only appends to them.
            Populate(template);
        }

        /// <summary>
        /// Appends without clearing, so a second call on the same instance adds each script again.
        /// Order within a list follows what GetRootScriptsOfType returns.
        /// </summary>
        public void Populate(DataSetInstanceTemplateModel template)
        {
            foreach (var rootScriptTemplateChildAction in template.GetRootScriptsOfType(103))
            {
                var exceptionScript = new DomainScriptModel(rootScriptTemplateChildAction, template);
                FormFinderExceptionScripts.Add(exceptionScript);
            }

            foreach (var rootScriptTemplateChildAction in template.GetRootScriptsOfType(101))
            {
                var passwordChangeScript = new DomainScriptModel(rootScriptTemplateChildAction, template);
                PasswordChangeScripts.Add(passwordChangeScript);
            }

            foreach (var rootScriptTemplateChildAction in template.GetRootScriptsOfType(102))
            {
                var loginScript = new DomainScriptModel(rootScriptTemplateChildAction, template);
                LoginScripts.Add(loginScript);
            }

        }

    }
}
