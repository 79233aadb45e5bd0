/*
 * Gathers the former and new owner ids, key text, role and key status ids for moving a data set
 * instance. It also holds whether the original owner keeps a share, plus a success flag and
 * message.
 */
namespace CalmeMex.Model.Common.Models
{
    public class DataSetInstanceOwnershipTransferModel
    {
        public int FormerOwnerId { get; set; }

        public int NewOwnerId { get; set; }

        public int SystemUserId { get; set; }

        public string EncryptionKey { get; set; }

        public int CurrentDataSetInstanceRoleId { get; set; }

        public bool TransferSuccessful { get; set; }

        public string TransferMessage { get; set; }

        public int DataSetInstanceId { get; set; }

        public bool RetainShareForOriginalOwner { get; set; }

        public int KeyStatusId { get; set; }

        public string UserName { get; set; }

        public string DataSetName { get; set; }
    }
}
