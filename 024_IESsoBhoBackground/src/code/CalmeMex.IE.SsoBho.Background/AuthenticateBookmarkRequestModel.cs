/*
 * Holds a data set instance id and an admin-password-change flag.
 */
namespace CalmeMex.IE.SsoBho.Background {
    public class AuthenticateBookmarkRequestModel {
        public int DataSetInstanceId { get; set; }
        public bool AdminPasswordChange { get; set; }
    }
}
