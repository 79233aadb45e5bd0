/*
 * Possible outcomes that LoginUser reports for a username and password.
 */
namespace CalmeMex.ActiveDirectory.Comet.AgentEnd
{
	public enum ActiveDirectoryLoginResult
	{
		Allowed,
		Denied,
		NewPasswordNeeded,
		Broken
	}
}
