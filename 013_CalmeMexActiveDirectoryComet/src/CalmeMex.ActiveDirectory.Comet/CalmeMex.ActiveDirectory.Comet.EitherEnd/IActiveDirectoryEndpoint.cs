/*
 * Asynchronous password operations, each with a plain and an encrypted form. Login calls return
 * LoginResult; change, set and unlock calls return ChangePasswordResult.
 */
using System.Threading.Tasks;

namespace CalmeMex.ActiveDirectory.Comet.EitherEnd {
    /// <summary>
    /// This interface/contract covers the complete abilities of the Active Directory
    /// system.
    /// </summary>
    public interface IActiveDirectoryEndpoint {
        Task<LoginResult> LoginUser(string username, string password);
        Task<ChangePasswordResult> ChangePassword(string username, string currentPassword, string newPassword);
        Task<ChangePasswordResult> SetPassword(string username, string newPassword);
        /// <summary>
        /// These encrypted variants mirror the plain methods above, taking the password arguments
        /// already encrypted and in the same order.
        /// </summary>
        Task<LoginResult> LoginUserEncrypted(string username, string encryptedPassword);
        Task<ChangePasswordResult> ChangePasswordEncrypted(string username, string encryptedCurrentPassword, string encryptedNewPassword);
        Task<ChangePasswordResult> SetPasswordEncrypted(string username, string encryptedNewPassword);
        Task<ChangePasswordResult> Unlock(string username);
    }
}
