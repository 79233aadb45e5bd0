/*
 * Describes moving one data set instance from one party to another, with the receiving party's
 * encryption keys and whether the giving party keeps its share.
 */
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V3Api.DataSetSharing
{
    public class DataSetInstanceOwnershipTransferModel
    {
        public string ToPartyEncryptionKey { get; set; }
        public string ToPartyAdminShareEncryptionKey { get; set; }
        public int FromPartyId { get; set; }
        public int ToPartyId { get; set; }
        public int DataSetInstanceId { get; set; }
        public bool RetainDataSetInstanceShareOnFromParty { get; set; }
    }
}
