/*
 * Login outcome codes. OK_Authenticated, OK_MustChangePassword and Error_ResultUnknown alias
 * Allowed, NewPasswordNeeded and Broken.
 */
namespace CalmeMex.ActiveDirectory.Comet.EitherEnd {
    public enum LoginResult {
        Allowed = 0,
        Denied = 1,
        NewPasswordNeeded = 2,
        Broken = 3,
        Error_AdcNotAvailable = 4,
        OK_Authenticated = Allowed,
        OK_MustChangePassword = NewPasswordNeeded,
        Error_ResultUnknown = Broken
    }
}
