/*
 * Holds one script and all of its descendant scripts as a flat map keyed by caption title, with
 * pointers to the root and to the current step. The template constructor fills the map by a
 * depth-first walk of the child actions, and the copy constructor shares the same map.
 */
using System.Collections.Generic;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;

namespace CalmeMex.Common.WebAppInteraction.DataSetInstanceTemplate
{
	public class DomainScriptModel
	{
		/// <summary>
		/// Keyed by CaptionTitle, so titles must be unique and non-null across the whole tree;
		/// Dictionary.Add throws on a duplicate or null key.
		/// </summary>
		public Dictionary<string, ScriptModel> Scripts { get; private set; }
		public string CurrentPointer { get; set; }
		public string RootPointer { get; set; }

		public ScriptModel RootScript()
		{
			if (RootPointer != null && Scripts.TryGetValue(RootPointer, out ScriptModel model))
			{
				return model;
			}

			return null;
		}

		public ScriptModel CurrentScript()
		{
			if (RootPointer != null && Scripts.TryGetValue(CurrentPointer, out ScriptModel model))
			{
				return model;
			}

			return null;
		}

		public DomainScriptModel(TemplateChildActionModel tcam, DataSetInstanceTemplateModel dsitm)
		{
			Scripts = new Dictionary<string, ScriptModel>();
			Scripts.Add(tcam.CaptionTitle, new ScriptModel { Content = tcam.AutoTypeExpression, Url = tcam.URI, Completed = false });
			CurrentPointer = tcam.CaptionTitle;
			RootPointer = tcam.CaptionTitle;
			PushChildrenScripts(tcam, dsitm);
		}

		public DomainScriptModel(DomainScriptModel model)
		{
			// The dictionary reference is shared, not copied, so marking a ScriptModel Completed
			// through either instance is visible in both; only the pointers are independent.
			Scripts = model.Scripts;
			CurrentPointer = model.CurrentPointer;
			RootPointer = model.RootPointer;
		}

		/// <summary>
		/// Recurses depth first: for root A with child B, which has child C, the map gains B then C
		/// before any sibling of B.
		/// </summary>
		private void PushChildrenScripts(TemplateChildActionModel rootTcam, DataSetInstanceTemplateModel dsitm)
		{
			foreach (TemplateChildActionModel tcam in rootTcam.GetChildrenTemplateChildActions(dsitm))
			{
				Scripts.Add(tcam.CaptionTitle, new ScriptModel { Content = tcam.AutoTypeExpression, Url = tcam.URI, Completed = false });
				PushChildrenScripts(tcam, dsitm);
			}
		}
	}
}
