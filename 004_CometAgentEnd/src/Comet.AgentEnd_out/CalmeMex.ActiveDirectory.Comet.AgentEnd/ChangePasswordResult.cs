/*
 * Outcomes that ChangePassword and SetPassword report for a password update.
 */
namespace CalmeMex.ActiveDirectory.Comet.AgentEnd
{
	public enum ChangePasswordResult
	{
		Changed,
		Failed,
		UnknownUser,
		PolicyNotMet,
		Broken
	}
}
