/*
 * Join entity linking one UiConfiguration to one UiElement by their id properties, with a
 * navigation property for each side.
 */
using System;

namespace CalmeMex.Model.DB
{
    public class UiConfigurationElement
    {
        public int UiConfigurationElementId { get; set; }
        /// <summary>
        /// Both ids are non-nullable ints, so every row must point to an existing configuration and
        /// an existing element.
        /// </summary>
        public int UiConfigurationId { get; set; }
        public int UiElementId { get; set; }
        public DateTime CreatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public int? ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }

        public virtual UiConfiguration UiConfiguration { get; set; }
        public virtual UiElement UiElement { get; set; }
    }
}
