/*
 * Sorts a template's root scripts into lists by their numeric script type and builds a
 * DomainScriptModel tree for each script of three of those types. The fourth type adds only its
 * expression text to JoinedDomains. The constructor creates empty lists before calling Populate,
 * which only appends.
 */
using System.Collections.Generic;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;
using Newtonsoft.Json;

namespace CalmeMex.Common.WebAppInteraction.DataSetInstanceTemplate
{
	public class DomainScriptCollectionModel
	{
		/// <summary>
		/// Excluded from JSON serialization, unlike the other three lists.
		/// </summary>
		[JsonIgnore]
		public List<DomainScriptModel> FormFinderExceptionScripts { get; set; }
		public List<DomainScriptModel> LoginScripts { get; set; }
		public List<DomainScriptModel> PasswordChangeScripts { get; set; }
		public List<string> JoinedDomains { get; set; }

		public DomainScriptCollectionModel(DataSetInstanceTemplateModel template)
		{
			FormFinderExceptionScripts = new List<DomainScriptModel>();
			LoginScripts = new List<DomainScriptModel>();
			PasswordChangeScripts = new List<DomainScriptModel>();
			JoinedDomains = new List<string>();
			// Calling Populate again on the same instance appends a second copy of every entry.
			Populate(template);
		}

		public void Populate(DataSetInstanceTemplateModel template)
		{
			foreach (TemplateChildActionModel tcam in template.GetRootScriptsOfType(103))
			{
				DomainScriptModel model = new DomainScriptModel(tcam, template);
				FormFinderExceptionScripts.Add(model);
			}

			foreach (TemplateChildActionModel tcam in template.GetRootScriptsOfType(101))
			{
				DomainScriptModel model = new DomainScriptModel(tcam, template);
				PasswordChangeScripts.Add(model);
			}

			foreach (TemplateChildActionModel tcam in template.GetRootScriptsOfType(102))
			{
				DomainScriptModel model = new DomainScriptModel(tcam, template);
				LoginScripts.Add(model);
			}

			// For this type the expression text is stored as a plain string; no script tree is
			// built.
			foreach (TemplateChildActionModel tcam in template.GetRootScriptsOfType(104))
			{
				JoinedDomains.Add(tcam.AutoTypeExpression);
			}
		}
	}
}
