/*
 * Asynchronous login and password operations, each returning a result enum that callers branch on.
 */
using System.Threading.Tasks;

namespace CalmeMex.ActiveDirectory.Comet.AgentEnd
{
	public interface IActiveDirectoryEndpoint
	{
		Task<ActiveDirectoryLoginResult> LoginUser(string username, string password);
		Task<ChangePasswordResult> ChangePassword(string username, string currentPassword, string newPassword);
		/// <summary>
		/// Unlike ChangePassword, no current password is passed in.
		/// </summary>
		Task<ChangePasswordResult> SetPassword(string username, string newPassword);
	}
}
