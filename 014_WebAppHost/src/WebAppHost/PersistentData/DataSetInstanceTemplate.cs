/*
 * Entity for a template that data set instances can point to. It holds naming, domain, status,
 * type, service and permission values, plus child actions and element instances as collections.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public class DataSetInstanceTemplate
    {
        public int? AccountDataSetId { get; set; }

        public int? AccountTemplateGroupCredentialId { get; set; }

        public bool AllowVaultLaunch { get; set; }

        public bool CredentialsRequired { get; set; }

        public int DataSetId { get; set; }


        /// <summary>
        /// The application assigns this id, not the database, so a repeated id fails on save.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int DataSetInstanceTemplateId { get; set; }

        public int DataSetInstanceTemplateStatusId { get; set; }


        [StringLength(1000)]
        public string Description { get; set; }


        [StringLength(120)]
        public string Domain { get; set; }


        [StringLength(120)]
        public string Name { get; set; }


        /// <summary>
        /// Nullable and indexed, so a template may name another template as its parent or name
        /// none.
        /// </summary>
        [Index]
        public int? ParentDataSetInstanceTemplateId { get; set; }

        public int Permissions { get; set; }

        public int ServiceId { get; set; }

        public virtual ICollection<TemplateChildAction> TemplateChildActions { get; set; }

        public virtual ICollection<TemplateElementInstance> TemplateElementInstances { get; set; }

        public int TemplateStatusId { get; set; }

        public int TemplateTypeId { get; set; }

        /// <summary>
        /// Both collections start empty, so items can be added to a new template right away.
        /// </summary>
        public DataSetInstanceTemplate()
        {
            TemplateChildActions = new List<TemplateChildAction>();
            TemplateElementInstances = new List<TemplateElementInstance>();
        }

    }
}
