using System;

namespace CalmeMex.Logging
{
    /// <summary>
    /// Logs nothing: for hosts with nowhere to log to
    /// </summary>
    public class NullLogger : ILogger
    {
        public void Trace(string message) { }
        public void Debug(string message) { }
        public void Info(string message) { }
        public void Warn(string message) { }
        public void Error(string message) { }
        public void Error(Exception exception) { }
        public void Error(Exception exception, string message) { }
        public void Error(Exception exception, LoggerMessageCode messageCode) { }
        public void Error(Exception exception, LoggerMessageCode messageCode, string message) { }
        public void Info(Exception exception, string message) { }
        public void Debug(Exception exception, string message) { }
    }
}
