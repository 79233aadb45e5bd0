/*
 * One scripted child action of a template. Its parent is given by id and by UUID, and it carries
 * caption, auto-type and URI details. Its children can be looked up through the owning template's
 * flat list.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate
{
    public class TemplateChildActionModel
    {
        public TemplateChildActionModel()
        {
            // Starts the child list empty; nothing in this class fills it.
            this.ChildrenTemplateChildActions = new List<TemplateChildActionModel>();
        }
        public int TemplateChildActionId { get; set; }
        public string UUID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string CaptionTitle { get; set; }
        public string CaptionMatchRegexTemplate { get; set; }
        public string AutoTypeExpression { get; set; }
        public int DataSetInstanceTemplateId { get; set; }
        public int ChildActionTypeId { get; set; }
        public int ChildActionTriggerId { get; set; }
        /// <summary>
        /// Null marks a root action, which is the test that GetRootScripts applies.
        /// </summary>
        public int? ParentTemplateChildActionId { get; set; }
        public string ParentTemplateChildActionUUID { get; set; }
        public string URI { get; set; }

        //
        // Do not serialize. Not yet used by agent.
        public TemplateChildActionModel TemplateChildAction2 { get; set; }

        //
        // Do not serialize. Not yet used by agent.
        public List<TemplateChildActionModel> ChildrenTemplateChildActions { get; set; }

        /// <summary>
        /// Ignores ChildrenTemplateChildActions and asks the given template for actions whose
        /// parent is this action's id. The result therefore depends on which template is passed,
        /// and a null template throws.
        /// </summary>
        public List<TemplateChildActionModel> GetChildrenTemplateChildActions(DataSetInstanceTemplateModel dsitm)
        {
            return dsitm.GetChildActionChildrenOf(this.TemplateChildActionId);
        }
    }
}
