namespace CalmeMex.Model.Common.Models.Mobile
{
    public class MobilePinNotificationModel
    {
        public string SystemUserId { get; set; }
    }
    public class MobileSaltRequestModel
    {
        public string Username { get; set; }
        public string Business { get; set; }
    }

    public class MobileBrowserAuthRequestModel
    {
        public int UserSecureAuthenticationId { get; set; }
        public int SystemUserId { get; set; }
        public string PasswordHash { get; set; } // password hash
    }

    public class MobileSaltUserModel
    {
        public class Range<T> where T : System.IComparable
        {
            public T Minimum { get; set; }
            public T Maximum { get; set; }
        }
        public int SystemUserId { get; set; }
        public string Salt { get; set; }
        public bool IsPinAllowed { get; set; }
        public Range<uint> PinLength { get; set; } // The minimum and maximum length of the pin allowed under the users authorization set
        public bool IsPinResetNeeded { get; set; } //  whether we should advise the user to update the pin or all aspects of login interface
        public bool IsPassphraseHashed { get; set; }
    }

    public class MobileUserAuthenticationSession
    {
        public UserSessionModel Session { get; set; }
        public SystemUserModel SystemUser { get; set; }
        public bool IsNewPasswordNeeded { get; set; }
    }

    public class MobileUserIdentificationHash
    {
        public int SystemUserId { get; set; }
        public string PassphraseHash { get; set; }
        public bool UsesPin { get; set; }
    }
}
