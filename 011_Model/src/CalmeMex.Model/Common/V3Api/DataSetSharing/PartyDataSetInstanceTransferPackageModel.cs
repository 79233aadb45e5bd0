/*
 * Bundles what a move of data set instances between parties carries: the target party, its account
 * and organisation public RSA key, the source party's admin key instance and organisation private
 * RSA key, the source instances themselves and a list of ownership transfers.
 */
using CalmeMex.Model.Common.Models;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.V3Api.DataSetSharing
{
    public class PartyDataSetInstanceTransferPackageModel
    {
        public int FromPartyId { get; set; }
        public int ToPartyId { get; set; }
        public int ToPartyAccountId { get; set; }
        public string ToPartyOrganisationPublicRsaKey { get; set; }
        public DataSetInstance3Model FromPartyAccountAdminKeyDataSetInstance { get; set; }
        public string FromPartyOrganisationPrivateRsaKey { get; set; }
        public List<DataSetInstance3Model> FromPartyDataSetInstances { get; set; } 
        public List<DataSetInstanceOwnershipTransferModel> DataSetInstanceOwnershipTransfers { get; set; }
    }
}
