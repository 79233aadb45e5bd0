/*
 * Template for a data set instance. Its child actions are kept in one flat list, and the tree
 * among them comes only from ParentTemplateChildActionId. The helper methods filter that list.
 * Roots have no parent id, and children match their parent's TemplateChildActionId. None of the
 * helpers checks for a null list; each one throws if it was never assigned.
 */
using CalmeMex.Model.Common.Models;
using System.Collections.Generic;
using System.Linq;

namespace CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate
{
    public class DataSetInstanceTemplateModel
    {
        public int DataSetInstanceTemplateId { get; set; }
        public int? ParentDataSetInstanceTemplateId { get; set; }
        public int DataSetId { get; set; }
        public int ServiceId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int? AccountDataSetId { get; set; }
        public int TemplateTypeId { get; set; }
        public int? DomainId { get; set; }
        public int? PasswordPolicyId { get; set; }
        public int DataSetInstanceTemplateStatusId { get; set; }
        public int Permissions { get; set; }
        public int? AccountTemplateGroupCredentialId { get; set; }
        public bool CredentialsRequired { get; set; }
        public bool AllowVaultLaunch { get; set; }
        public int TemplateStatusId { get; set; }

        public string DomainName { get; set; }
        public string DomainMatchingRule { get; set; }
        /// <summary>
        /// Flat list of every child action in the template, at all depths.
        /// </summary>
        public List<TemplateChildActionModel> TemplateChildActions { get; set; }
        public List<TemplateElementInstanceModel> TemplateElementInstances { get; set; }

        public PasswordPolicyModel PasswordPolicy { get; set; }
        public AccountTemplateGroupCredentialModel AccountTemplateGroupCredential { get; set; }

        //
        // Do not serialize. This gets computed in DataSetInstanceTemplateController
        public bool HasPasswordChangeScript()
        {
            // True when any child action at any depth has ChildActionTypeId 101; an empty list
            // gives false.
            return (TemplateChildActions.Any(x => x.ChildActionTypeId == 101));
        }

        // Do not serialize. This gets computed in DataSetInstanceTemplateController
        public bool HasSystemPasswordChangeScript { get; set; }

        // Do not serialize. This gets computed in DataSetInstanceTemplateController
        public int? AccountAppAccessPolicyId { get; set; }

        public List<TemplateChildActionModel> GetRootScripts()
        {
            // Example: with A (no parent) and B (parent A), the result is [A]. A new list is built
            // on each call.
            return TemplateChildActions.Where(x => !x.ParentTemplateChildActionId.HasValue).ToList();
        }

        public List<TemplateChildActionModel> GetRootScriptsOfType(int childActionTypeId)
        {
            // Roots only, further limited to one action type; child actions of that type are not
            // included.
            return TemplateChildActions.Where(x => !x.ParentTemplateChildActionId.HasValue
                && x.ChildActionTypeId == childActionTypeId).ToList();
        }

        public List<TemplateChildActionModel> GetChildActionChildrenOf(int tcaId)
        {
            // Direct children only, not grandchildren. A root's null parent id never equals tcaId,
            // so roots are never returned. For example, tcaId 5 returns only the actions whose
            // parent id is 5.
            return TemplateChildActions.Where(x => x.ParentTemplateChildActionId == tcaId).ToList();
        }
    }
}
