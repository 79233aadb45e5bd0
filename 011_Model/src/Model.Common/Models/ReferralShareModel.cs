/*
 * Describes a referral sent from one user to a list of recipients, with a shared domain and a base
 * URL.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class ReferralShareModel
    {
        public int FromSystemUserId { get; set; }

        /// <summary>
        /// A public field rather than a property, defaulting to false.
        /// </summary>
        public bool IsShare = false;

        public string SharedDomain { get; set; }

        public List<ReferredTo> Recipients { get; set; }

        public ReferralShareModel()
        {
            Recipients = new List<ReferredTo>();
        }

        public string BaseUrl { get; set; }
    }

    public class ReferredTo
    {
        public string EmailAddress { get; set; }
    }
}
