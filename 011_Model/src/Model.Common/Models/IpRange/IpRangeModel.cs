/*
 * Describes a named IP entry, either a single address or a from-to range, with active and
 * second-factor bypass flags and parsed IPAddress forms beside the strings.
 */
using System;
using System.Net;

namespace CalmeMex.Model.Common.Models
{
    public class IpRangeModel
    {
        public Int32 IpRangeId { get; set; }
        public string Name { get; set; }

        public bool IsRange { get; set; }

        public String FromIP { get; set; }

        public String ToIP { get; set; }

        public Boolean? IsActive { get; set; }

        public bool BypassSecondFactor { get; set; }

        /// <summary>
        /// Nothing here parses FromIP or ToIP into these; they stay null until set.
        /// </summary>
        public IPAddress ParsedFromIpAddress { get; set; }
        public IPAddress ParsedToIpAddress { get; set; }
    }
}
