using System;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models.Interfaces
{
    /// <summary>
    /// Interface for logging data on a remote application insight setting.
    /// </summary>
    public interface ILoggerService
    {
        /// <summary>
        /// Logs debug level string.
        /// </summary>
        /// <param name="message">Message to be logged.</param>
        void Debug(string message);

        /// <summary>
        /// Logs debug level string.
        /// </summary>
        /// <param name="format">Formated message to be logged.</param>
        /// <param name="parameters">Parameters for formated messages.</param>
        void Debug(string format, params object[] parameters);

        /// <summary>
        /// Logs trace level string.
        /// </summary>
        /// <param name="message">Message to be logged.</param>
        void Trace(string message);

        /// <summary>
        /// Logs info level string.
        /// </summary>
        /// <param name="message">Message to be logged.</param>
        void Info(string message);

        /// <summary>
        /// Logs info level formatted string.
        /// </summary>
        /// <param name="format">Formmated message to be logged.</param>
        /// <param name="parameters">Parameters for formatted messages.</param>
        void Info(string format, params object[] parameters);

        /// <summary>
        /// Logs warning level string.
        /// </summary>
        /// <param name="message">Message to be logged.</param>
        void Warn(string message);

        /// <summary>
        /// Logs warning level formatted string.
        /// </summary>
        /// <param name="format">Formmated message to be logged.</param>
        /// <param name="parameters">Parameters for formatted messages.</param>
        void Warn(string format, params object[] parameters);

        /// <summary>
        /// Logs error level string.
        /// </summary>
        /// <param name="message">Message to be logged.</param>
        void Error(string message);

        /// <summary>
        /// Logs error level formatted string.
        /// </summary>
        /// <param name="format">Formmated message to be logged.</param>
        /// <param name="parameters">Parameters for formatted messages.</param>
        void Error(string format, params object[] parameters);

        /// <summary>
        /// Logs error level string with exception.
        /// </summary>
        /// <param name="message">Message to be logged.</param>
        /// <param name="exception">Exception that was thrown.</param>
        void Error(string message, Exception exception);

        /// <summary>
        /// Logs fatal level string.
        /// </summary>
        /// <param name="message">Message to be logged.</param>
        void Fatal(string message);

        /// <summary>
        /// Logs fatal level string with exception.
        /// </summary>
        /// <param name="message">Message to be logged.</param>
        /// <param name="exception">Exception that was thrown.</param>
        void Fatal(string message, Exception exception);

        /// <summary>
        /// Logs a metric in app insights.  This method is useful for building metrics that aren't directly logged
        /// in the app e.g. when an admin in the UI clicks on a button this can be logged as a metric.  App insghts
        /// will log the number of clicks as a numer against a datetime/timestamp on the Metrics Explorer.  The minimum
        /// time period is per second so multiple buttton clicks within a second have to first be aggregated before being
        /// tracked via this method.
        /// </summary>
        /// <param name="metricName">The name of the metric.  When creating multiple metrics for the one class, it is 
        /// easier if each metricname has the same prefix e.g. Token.ClientCredentials.Issued, Token.ClientCredentials.Expired</param>
        /// <param name="metricValue">The value of the metric as seen in app insigts e.g. the number of times a button is clicked</param>
        void GetMetricAndTrackValue(string metricName, long metricValue);

        /// <summary>
        /// Logs a trace string with properties
        /// </summary>
        /// <param name="message">The message to be logged</param>
        /// <param name="properties">A dictionary of properties to track along with the string message</param>
        void TrackTrace(string message, IDictionary<string, string> properties);
    }
}
