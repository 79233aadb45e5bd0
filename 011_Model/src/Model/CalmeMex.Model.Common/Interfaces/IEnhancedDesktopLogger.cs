/*
 * Declares a logging contract with five severity levels, Error, Debug, Warn, Info and Trace. Each
 * level has three overloads: an exception with a LoggerMessageCode, a message with a code, and a
 * bare message.
 */
using System;
using CalmeMex.Logging;

namespace CalmeMex.Model.Common.Interfaces
{
    public interface IEnhancedDesktopLogger
    {
        /// <summary>
        /// These overloads pair an exception with a message code and take no text of their own.
        /// </summary>
        void Error(Exception exception, LoggerMessageCode errorCode);
        void Debug(Exception exception, LoggerMessageCode errorCode);
        void Warn(Exception exception, LoggerMessageCode errorCode);
        void Info(Exception exception, LoggerMessageCode errorCode);
        void Trace(Exception exception, LoggerMessageCode errorCode);

        void Error(string message, LoggerMessageCode errorCode);
        void Debug(string message, LoggerMessageCode errorCode);
        void Warn(string message, LoggerMessageCode errorCode);
        void Info(string message, LoggerMessageCode errorCode);
        void Trace(string message, LoggerMessageCode errorCode);

        void Error(string message);
        void Debug(string message);
        void Warn(string message);
        void Info(string message);
        void Trace(string message);
    }
}
