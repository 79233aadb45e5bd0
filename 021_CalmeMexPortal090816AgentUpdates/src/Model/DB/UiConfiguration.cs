/*
 * Entity for a named UI configuration, with audit fields and a RowVersion byte array. It reaches
 * UiElement rows through UiConfigurationElement join entities and reaches services through
 * ServiceUiConfiguration entries.
 */
using System;
using System.Collections.Generic;

namespace CalmeMex.Model.DB
{
    public class UiConfiguration
    {
        /// <summary>
        /// Both collections start as empty HashSets, so a new instance can take children without a
        /// null check. These entities do not override Equals, so the sets spot duplicates by
        /// reference only.
        /// </summary>
        public UiConfiguration()
        {
            ServiceUiConfigurations = new HashSet<ServiceUiConfiguration>();
            UiConfigurationElements = new HashSet<UiConfigurationElement>();
        }

        public int UiConfigurationId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime CreatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public int? ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }

        public virtual ICollection<ServiceUiConfiguration> ServiceUiConfigurations { get; set; }
        public virtual ICollection<UiConfigurationElement> UiConfigurationElements { get; set; }
    }
}
