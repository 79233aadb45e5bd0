/*
 * Severity levels carried by LogArgument log entries.
 */
namespace CalmeMex.IE.SsoBho.Common
{
    /// <summary>
    /// Values follow declaration order (Debug 0 to Notice 5), not severity.
    /// </summary>
    public enum LogLevel : int
	{
		Debug,
		Error,
		Info,
		Trace,
		Warn,
		Notice
	}
}
