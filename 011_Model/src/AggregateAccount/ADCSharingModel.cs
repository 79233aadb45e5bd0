/*
 * Groups a system user, an organisation private RSA key, a person public RSA key and an account
 * identifier with the list of sharing statuses not yet completed.
 */
using System;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class ADCSharingModel
    {
        public Int32 SystemUserId { get; set; }
        public String OrganisationPrivateRsaKey { get; set; }
        public String PersonPublicRsaKey { get; set; }
        public String AccountIdentifier { get; set; }

        public List<DataInstanceSharingStatusModel> NonCompletedShares { get; set; }
    }
}
