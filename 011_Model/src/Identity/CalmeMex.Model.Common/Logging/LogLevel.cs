/*
 * Severity levels rising in value from All (0) to Off (6).
 */
namespace CalmeMex.Logging
{
    public enum LogLevel
    {
        All,
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Off,
        /// <summary>
        /// An alias with Warn's value 4, so the two compare equal.
        /// </summary>
        Warning = Warn,
        Unknown = -1
    }
}
