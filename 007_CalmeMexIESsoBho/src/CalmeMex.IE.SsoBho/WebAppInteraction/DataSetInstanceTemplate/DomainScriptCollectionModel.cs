/*
 * Sorts a data-set instance template's root scripts into separate lists by their numeric script
 * type and wraps each one in a DomainScriptModel. For one type it stores only the
 * AutoTypeExpression strings, as joined domains. The constructor creates empty lists before it
 * calls Populate. Populate only appends, so calling it again adds duplicates.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;


namespace CalmeMex.IE.SsoBho.WebAppInteraction.DataSetInstanceTemplate
{
    public class DomainScriptCollectionModel
    {
        /// <summary>
        /// Newtonsoft.Json skips this property, so only the lists appear in serialized output.
        /// </summary>
        [JsonIgnore]
        BhoBackground Background { get; set; }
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
            // The lists must exist before this call, because Populate only adds to them.
            Populate(template);
        }

        /// <summary>
        /// Each script type is read with its own GetRootScriptsOfType call, and a type with no
        /// scripts leaves its list empty. A null template throws here.
        /// </summary>
        public void Populate(DataSetInstanceTemplateModel template)
        {
            foreach (var item in template.GetRootScriptsOfType(103))
                FormFinderExceptionScripts.Add(new DomainScriptModel(item, template));

            foreach (var item in template.GetRootScriptsOfType(101))
                PasswordChangeScripts.Add(new DomainScriptModel(item, template));
            
            foreach (var item in template.GetRootScriptsOfType(102))
                LoginScripts.Add(new DomainScriptModel(item, template));

            foreach (var item in template.GetRootScriptsOfType(104))
                JoinedDomains.Add(item.AutoTypeExpression);
            
        }
    }
}
