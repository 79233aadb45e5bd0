namespace CalmeMex.Model.Common.Logging
{
    public enum LogLevel
    {
        All,
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Off
    }
}
