using System;

namespace CalmeMex.IE.SsoBho.Common
{
    /// <summary>
    /// A log entry raised by the background process.
    /// </summary>
    [Serializable]
    public class LogArgument
    {
        /// <summary>
        /// Name of the pipe message sent to the background process to send logs back to the client processes.
        /// </summary>
        public const string PipeMessageName = "Log";

        /// <summary>
        /// The exception that the background prcoess has raised.
        /// </summary>
        public Exception Exception { get; private set; }

        public LogLevel Level { get; private set; }

        /// <summary>
        /// A logging message.
        /// </summary>
        public string Message { get; private set; }

        public LogArgument(LogLevel level, string message)
        {
            Level = level;
            Message = message;
        }

        public LogArgument(LogLevel level, Exception exception)
        {
            Exception = exception;
            Level = level;
        }

        public LogArgument(LogLevel level, Exception exception, string message)
        {
            Exception = exception;
            Level = level;
            Message = message;
        }
    }
}
