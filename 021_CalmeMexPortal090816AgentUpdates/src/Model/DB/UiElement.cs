/*
 * Entity for a named UI element carrying a Code string, grouped into configurations through
 * UiConfigurationElement join rows.
 */
using System;
using System.Collections.Generic;

namespace CalmeMex.Model.DB
{
    public class UiElement
    {
        /// <summary>
        /// The join collection starts as an empty HashSet, so callers can add links without a null
        /// check. Entries are compared by reference.
        /// </summary>
        public UiElement()
        {
            UiConfigurationElements = new HashSet<UiConfigurationElement>();
        }

        public int UiElementId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
        public DateTime CreatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public int? ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }

        public virtual ICollection<UiConfigurationElement> UiConfigurationElements { get; set; }
    }
}
