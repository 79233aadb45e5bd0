/*
 * Describes a domain with its protocol, name, small and large logos with extensions and background
 * colours, and timestamps.
 */
using System;

namespace CalmeMex.Model.Common.Models
{
    public class DomainModel
    {
        public int DomainId { get; set; }

        public string Protocol { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Computed on each read from Name, e.g. Name "example.com" gives
        /// "/Content/DomainImages/example.com/tile.png"; a null Name yields
        /// "/Content/DomainImages//tile.png".
        /// </summary>
        public string TileImage => $"/Content/DomainImages/{Name}/tile.png";

        public string SmallLogoB64 { get; set; }

        public string SmallLogoFileExtension { get; set; }

        public string SmallLogoBackgroundColour { get; set; }

        public string LargeLogoB64 { get; set; }

        public string LargeLogoFileExtension { get; set; }

        public string LargeLogoBackgroundColour { get; set; }

        public DateTime CreatedOn { get; set; }

        public DateTime? ModifiedOn { get; set; }
    }
}
