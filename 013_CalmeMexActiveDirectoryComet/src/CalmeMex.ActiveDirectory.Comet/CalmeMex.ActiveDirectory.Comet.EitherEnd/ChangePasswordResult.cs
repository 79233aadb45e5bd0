/*
 * Result codes for password operations. OK, both UnableToComply_ names and Error_ResultUnknown are
 * aliases of earlier members, so each alias compares equal to its original.
 */
namespace CalmeMex.ActiveDirectory.Comet.EitherEnd {
    public enum ChangePasswordResult {
        Changed = 0,
        Failed = 1,
        UnknownUser = 2,
        PolicyNotMet = 3,
        Broken = 4,
        Error_AdcNotAvailable = 5,
        OK = Changed,
        UnableToComply_UnrecognisedOrUnsupportedCredentialsOrCredentialsNotFound = UnknownUser,
        UnableToComply_PasswordChangeTooSoon = PolicyNotMet,
        Error_ResultUnknown = Broken
    }
}
