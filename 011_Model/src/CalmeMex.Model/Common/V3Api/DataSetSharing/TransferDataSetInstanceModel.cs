/*
 * Moves one data set instance to a party, carrying its encryption key, an integer permissions
 * value and whether the existing share is retained.
 */
namespace CalmeMex.Model.Common.V3Api.DataSetSharing
{
    public class TransferDataSetInstanceModel
    {
        public int DataSetInstanceId { get; set; }

        public string EncryptionKey { get; set; }

        public int Permissions { get; set; }

        public int PartyId { get; set; }

        public bool RetainShare { get; set; }
    }
}
