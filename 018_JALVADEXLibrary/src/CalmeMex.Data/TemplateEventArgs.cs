/*
 * Carries the id of a template that was added, changed or removed.
 */
using System;

namespace CalmeMex.Data {
	public class TemplateEventArgs : EventArgs {
		public int TemplateId { get; private set; }

		public TemplateEventArgs(int templateId) {
			TemplateId = templateId;
		}
	}
}
