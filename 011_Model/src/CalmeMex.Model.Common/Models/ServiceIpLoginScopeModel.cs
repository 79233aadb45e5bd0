/*
 * Holds an account's IP login scope: an allow-all flag, an optional active flag and IP ranges.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class ServiceIpLoginScopeModel
    {
        public int ServiceIpLoginScopeId { get; set; }

        public bool AllowAll { get; set; }

        public bool? IsActive { get; set; }

        public int AccountId { get; set; }

        /// <summary>
        /// Nullable, so a scope record may carry no service id.
        /// </summary>
        public int? ServiceId { get; set; }

        public List<IpRangeModel> IpRanges { get; set; }
    }
}
