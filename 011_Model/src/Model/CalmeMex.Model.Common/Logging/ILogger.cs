using System;

namespace CalmeMex.Logging
{
    /// <summary>
    /// What the agents, services and libraries log through: EnhancedDesktopLogger (NLog file, Sentry), ProtectedModeLogger (IE protected mode) or NullLogger
    /// </summary>
    public interface ILogger
    {
        void Trace(string message);
        void Debug(string message);
        void Info(string message);
        void Warn(string message);
        void Error(string message);

        void Error(Exception exception);
        void Error(Exception exception, string message);
        void Error(Exception exception, LoggerMessageCode messageCode);
        void Error(Exception exception, LoggerMessageCode messageCode, string message);
        void Info(Exception exception, string message);
        void Debug(Exception exception, string message);
    }
}
