namespace CalmeMex.Model.Common.V2Api
{
    public class OneTimePasswordModel
    {
        public string Salt { get; set; }
        public string EncryptionKey { get; set; }
        public string Hash { get; set; }
        public int PartyId { get; set; }
        public int AccountId { get; set; }
        public int SystemUserId { get; set; }
        public string OtpEncryptionKey { get; set; }
        public string UUID { get; set; } // Unique id for each user login attempt
        public int DataSetInstanceId { get; set; } // If this is for an app that supports deep linking
    }
}
