/*
 * Sends log messages through NLog to a daily-archived file under the common application data
 * folder, optionally to the Windows event log, and to Sentry when a Sentry identifier was given.
 * Every constructor ends in DoInitialisation, which adds the file target and rule to
 * LogManager.Configuration once per process and names this instance's NLog logger after the
 * calling class. Each public Error, Warn, Info, Debug and Trace overload goes through one of three
 * private Log methods. These tag the event with its LoggerMessageCode as the EventId property and
 * then pass it to PerformSentyLogging. The file rule, level, log path and Sentry client are static
 * and shared by all instances, while the event-log rule and the Sentry switch belong to one
 * instance.
 */
using System;
using System.Diagnostics;
using System.IO;
using CalmeMex.Model.Common.Interfaces;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;
using SharpRaven;
using SharpRaven.Data;

namespace CalmeMex.Logging
{
    public class EnhancedDesktopLogger : IEnhancedDesktopLogger, ILogger
    {
        /// <summary>
        /// Static, so each constructor that sets it overwrites it for everyone. The file path is
        /// fixed by whichever construction first created the file rule.
        /// </summary>
        public static string LogFolderName { get; set; }
        /// <summary>
        /// Set by CreateFileLogger to the rendered Log.log path; GetTailOfLog reads this file and
        /// PathToFileLogFolder takes its directory.
        /// </summary>
        public static string PathToFileLog { get; private set; }
        public static string PathToFileLogFolder
        {
            get
            {
                return Path.GetDirectoryName(PathToFileLog);
            }
        }

        /// <summary>
        /// Reads back as the LogLevel value whose name matches the current NLog level's name, so
        /// NLog Warn gives the value named Warn.
        /// </summary>
        public static LogLevel FileLoggerLevel 
        { 
            get
            { 
                return (LogLevel) Enum.Parse(typeof(LogLevel), _logLevel.Name); 
            }
            // Maps the value to an NLog level, falling back to Info for anything other than Error,
            // Warn, Info, Debug or Trace. It then rewrites the shared file rule to cover the range
            // from the new level up to Error; for Warn that range is Warn and Error.
            set
            {  
				// only do anything if the log level has changed
	            var newLogLevel = value == LogLevel.Error ?
		            NLog.LogLevel.Error :
		            value == LogLevel.Warn ? 
			            NLog.LogLevel.Warn :
						value == LogLevel.Info ? 
							NLog.LogLevel.Info :
							value == LogLevel.Debug ?
								NLog.LogLevel.Debug :
								value == LogLevel.Trace ?
									NLog.LogLevel.Trace :
									NLog.LogLevel.Info;

	            // Setting the level already held writes no change message and leaves the rule as
	            // it is.
	            if (newLogLevel == _logLevel)
		            return;

				// store new log level statically
	            _logLevel = newLogLevel;
				// From here on DoInitialisation no longer resets the level to Info, so later
				// constructions keep this choice.
				_stillUsingDefaultLogLevel = false;
				// Constructing runs DoInitialisation, which makes sure _fileLogLoggingRule exists
				// before the next line uses it, and supplies a logger for the change message.
				var l = new EnhancedDesktopLogger();
				// This line will allow us to write the tracing message below, even though the application's been arranged not to have this level on for normal running.
	            _fileLogLoggingRule.EnableLoggingForLevel(NLog.LogLevel.Info);
				// Reload the log configuration.
				LogManager.ReconfigExistingLoggers();
				// Written while Info is still enabled, so the switch is recorded even when the new
				// level is Warn or Error; the loop after it clears every level, including that
				// temporary Info.
				l.Info(string.Format("Log level changing to {0}",_logLevel));

				// disable the log rule for every level.
				foreach (var level in NLog.LogLevel.AllLoggingLevels)
					_fileLogLoggingRule.DisableLoggingForLevel(level);
				// enable higher levels of logging
				_fileLogLoggingRule.EnableLoggingForLevels(_logLevel, NLog.LogLevel.Error);
				// reload config for action to take place
				LogManager.ReconfigExistingLoggers();
		    }
        }
        /// <summary>
        /// One level shared by every instance; the setter writes it without taking a lock.
        /// </summary>
        private static volatile NLog.LogLevel _logLevel;

        private Logger _nlogLogger;
        private readonly string _sentryIdentifier;
        /// <summary>
        /// One client for the process: any constructor given a non-empty identifier replaces it,
        /// and every instance sends through the current one.
        /// </summary>
        private static RavenClient _ravenClient;
        /// <summary>
        /// Set once under _EVENT_LOG_LOCK_OBJECT and never cleared, which is what keeps
        /// CreateFileLogger from adding a second file target.
        /// </summary>
        private static volatile NLog.Config.LoggingRule _fileLogLoggingRule;
        private LoggingRule _eventLogLoggingRule;
        /// <summary>
        /// Static, so a Sentry failure is logged once per process rather than once per message.
        /// </summary>
        private static bool _sentryLoggingErrorLogged;

        public EnhancedDesktopLogger()
        {
            DoInitialisation();
        }
        public EnhancedDesktopLogger(string logFolderName)
        {
            LogFolderName = logFolderName;
            DoInitialisation();
        }
        /// <summary>
        /// appVersion becomes the Sentry Release, or empty when it is null, and config becomes the
        /// Config tag; no client is built for an empty identifier.
        /// </summary>
        public EnhancedDesktopLogger(string logFolderName, Version appVersion, string config, string sentryIdentifier)
        {
            var version = "";
            try
            {
                version = (appVersion != null ? appVersion.ToString() : null) ?? "";
            }
            catch
            {
            }
            _sentryIdentifier = sentryIdentifier;
            if (!string.IsNullOrEmpty(_sentryIdentifier))
            {
                _ravenClient = new RavenClient(_sentryIdentifier) { Release = version };
                _ravenClient.Tags.Add("Config", config);
            }
            LogFolderName = logFolderName;
            DoInitialisation();
        }
        /// <summary>
        /// The kind of program that logs, sent to Sentry as a tag
        /// </summary>
        public enum Place
        {
            Agent
        }

        /// <summary>
        /// Chains with productName as the folder name, appServerUrl as the Config tag and sentryDsn
        /// as the Sentry identifier, then adds a Place tag.
        /// </summary>
        public EnhancedDesktopLogger(Place appType, string productName, Version appVersion, string appServerUrl, string sentryDsn)
            : this(productName, appVersion, appServerUrl, sentryDsn)
        {
            // With an empty DSN here but a client left by an earlier instance, the tag is added to
            // that earlier client.
            _ravenClient?.Tags.Add("Place", appType.ToString());
        }

        public EnhancedDesktopLogger(Type type)
        {
            DoInitialisation();
            // DoInitialisation named the logger from the stack; this replaces that name with the
            // given type's full name.
            _nlogLogger = LogManager.GetLogger(type.FullName);
        }

        /// <summary>
        /// Whether warnings and errors of this logger go to Sentry (when a Sentry DSN was given)
        /// </summary>
        public bool WriteToSentryIo { get; set; } = true;

        public EnhancedDesktopLogger(bool writeToEventLog)
        {
            // Runs before DoInitialisation, so the event source is whatever LogFolderName held
            // from earlier constructions, or null if none set it.
            WriteToEventLog = writeToEventLog;
            DoInitialisation();
        }

        private void DoInitialisation()
        {
	        if (String.IsNullOrEmpty(LogFolderName))
		        LogFolderName = "Unknown App";
			
			// Until FileLoggerLevel is first set, every construction puts the shared level back to
			// Info.
			if(_stillUsingDefaultLogLevel)
	            _logLevel = NLog.LogLevel.Info;

			CreateFileLogger();
			
            try
            {
                // Frame 0 is this method and frame 1 the constructor, so frame 2 is expected to be
                // the code that built the logger. For the chained Place constructor, frame 2 is
                // that constructor. Any failure falls back to a fixed name.
                var type = new StackTrace().GetFrame(2).GetMethod().DeclaringType;
                _nlogLogger = LogManager.GetLogger(type.FullName);
            }
            catch
            {
                _nlogLogger = LogManager.GetLogger("Unknown Calling Class");
            }
        }

        /// <summary>
        /// One lock guards both the file rule and the event-log rule, so their creation and removal
        /// never overlap.
        /// </summary>
        private static readonly object _EVENT_LOG_LOCK_OBJECT = new object();
        
        private void CreateFileLogger()
        {
            lock (_EVENT_LOG_LOCK_OBJECT)
            {
                // file log
                if (_fileLogLoggingRule != null)
                    return;
                // Log.log is archived daily with date and sequence numbers, keeping at most five
                // archives; the file is reopened on each write and may be shared by concurrent
                // writers.
                var fileTarget = new FileTarget
                {
                    Layout = "${longdate} - ${threadid} [${level}] - ${message} - ${logger} ${exception:format=tostring}",
                    FileName = string.Format("${{specialfolder:CommonApplicationData}}/CalmeMex Ltd/{0}/Log.log", LogFolderName),
                    ArchiveFileName = string.Format("${{specialfolder:CommonApplicationData}}/CalmeMex Ltd/{0}/Log.Archive.{{#}}.log", LogFolderName),
                    ArchiveEvery = FileArchivePeriod.Day,
                    ArchiveNumbering = ArchiveNumberingMode.DateAndSequence,
                    MaxArchiveFiles = 5,
                    ConcurrentWrites = true,
                    KeepFileOpen = false,
                    Name = "filelog",
                };
                //calculate the file path here so that we can return that value later through PathToFileLog.
                var logEventInfo = new LogEventInfo();
                // Rendered once with an empty event, so the stored path does not follow later
                // changes to LogFolderName.
                PathToFileLog = fileTarget.FileName.Render(logEventInfo);

                // Covers the current level and everything above it until the FileLoggerLevel
                // setter narrows it to a range ending at Error.
                _fileLogLoggingRule = new LoggingRule("*", _logLevel, fileTarget);

                // A failure while registering is swallowed. Because the rule was already stored
                // above, later calls return early and never retry.
                try
                {
                    LogManager.Configuration.AddTarget(fileTarget.Name, fileTarget);
                    LogManager.Configuration.LoggingRules.Add(_fileLogLoggingRule);
                    LogManager.ReconfigExistingLoggers();
                }
                catch { } // don't take no for an answer.
            }
        }

		/// <summary>
		/// Walks back from the end of the file until numberOfLines newline bytes have been passed
		/// or the start is reached, then returns the rest. Any error, such as a missing file, gives
		/// an empty string.
		/// </summary>
		public string GetTailOfLog(int numberOfLines)
		{
			var lineCount = 0;
			try
			{
				const int BYTES_TO_READ = 1;

				// ReadWrite sharing lets NLog keep writing to the file while it is read.
				using (var fs = new System.IO.FileStream(PathToFileLog, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
				{
					fs.Seek(0, System.IO.SeekOrigin.End);

					var bytes = new Byte[BYTES_TO_READ];
					while (lineCount < numberOfLines && fs.Position > 0)
					{
						// Step back, read one byte (which moves forward again), then step back
						// again, for a net move of one byte toward the start on each pass.
						fs.Seek(-1, System.IO.SeekOrigin.Current);
						if (fs.Read(bytes, 0, 1) > 0 && bytes[0] == '\n')
							lineCount++;
						fs.Seek(-1, System.IO.SeekOrigin.Current);
					}

					// The loop stops on the last counted newline, so this skips past it. For
					// "a\nb\nc\n" and 2 lines, the newlines at offsets 5 and 3 are counted and
					// reading starts at 4, giving "c\n"; with fewer newlines than asked, the whole
					// file comes back.
					if (lineCount >= numberOfLines)
						fs.Seek(1, System.IO.SeekOrigin.Current);
					string tail;
					using (var sr = new System.IO.StreamReader(fs))
					{
						tail = sr.ReadToEnd();
					}
					return tail;
				}
			}
			catch
			{
			}

			return string.Empty;
		}

	    /// <summary>
	    /// True while this instance's rule is registered; setting the value it already has does
	    /// nothing.
	    /// </summary>
	    public bool WriteToEventLog
	    {
            get { return _eventLogLoggingRule != null; }
		    set
		    {
			    if (value)
				    EnableWindowsEventLog();
			    else
                    DisableEventLog();
		    }
	    }

	    private void EnableWindowsEventLog()
	    {
            lock (_EVENT_LOG_LOCK_OBJECT)
            {
                // event log
                if (_eventLogLoggingRule != null)
                    return;
                // The event ID comes from the EventId property that each Log method sets from its
                // LoggerMessageCode.
                var eventLogTarget = new EventLogTarget
                {
                    Layout = "${message}${newline}${newline}Time Stamp: ${longdate}${newline}Logger: ${logger}${newline}${exception:format=tostring}",
                    Source = LogFolderName,
                    EventId = "${event-properties:EventId}",
                };
                // The event log takes Info and above whatever FileLoggerLevel is, under the fixed
                // target name "eventlog".
                _eventLogLoggingRule = new LoggingRule("*", NLog.LogLevel.Info, eventLogTarget);
                LogManager.Configuration.AddTarget("eventlog", eventLogTarget);
                LogManager.Configuration.LoggingRules.Add(_eventLogLoggingRule);
                LogManager.ReconfigExistingLoggers();
            }
        }
	    private void DisableEventLog()
	    {
            lock (_EVENT_LOG_LOCK_OBJECT)
            {
                if (_eventLogLoggingRule == null)
                    return;

                // Only the rule is removed; the eventlog target stays in the configuration, and a
                // later enable registers it again under the same name.
                LogManager.Configuration.LoggingRules.Remove(_eventLogLoggingRule);
                LogManager.ReconfigExistingLoggers();
                _eventLogLoggingRule = null;
            }
        }

        public void Error(Exception exception)
        {
            Log(exception, NLog.LogLevel.Error, LoggerMessageCode.GenericErrorMessage);
        }
        public void Error(Exception exception, LoggerMessageCode messageCode)
        {
            Log(exception, NLog.LogLevel.Error, messageCode);
        }
        public void Error(Exception exception, LoggerMessageCode messageCode, string message)
        {
            Log(exception, NLog.LogLevel.Error, messageCode, message);
        }
        public void Error(Exception exception, string message)
        {
            Log(exception, NLog.LogLevel.Error, LoggerMessageCode.GenericErrorMessage, message);
        }
        public void Debug(Exception exception, string message)
        {
            Log(exception, NLog.LogLevel.Debug, LoggerMessageCode.GenericDebugMessage, message);
        }

        public void Trace(Exception exception)
        {
            Log(exception, NLog.LogLevel.Trace, LoggerMessageCode.GenericTraceMessage);
        }

        public void Trace(Exception exception, string message)
        {
            Log(exception, NLog.LogLevel.Trace, LoggerMessageCode.GenericTraceMessage, message);
        }

        public void Debug(Exception exception, LoggerMessageCode messageCode)
        {
            Log(exception, NLog.LogLevel.Debug, messageCode);
        }
        public void Warn(Exception exception, string message)
        {
            Log(exception, NLog.LogLevel.Warn, LoggerMessageCode.GenericWarningMessage, message);
        }
        public void Warn(Exception exception, LoggerMessageCode messageCode)
        {
            Log(exception, NLog.LogLevel.Warn, messageCode);
        }
        public void Info(Exception exception, string message)
        {
            Log(exception, NLog.LogLevel.Info, LoggerMessageCode.GenericInfoMessage, message);
        }
        public void Info(Exception exception, LoggerMessageCode messageCode)
        {
            Log(exception, NLog.LogLevel.Info, messageCode);
        }
        public void Trace(Exception exception, LoggerMessageCode messageCode)
        {
            Log(exception, NLog.LogLevel.Trace, messageCode);
        }

        public void Error(string message, LoggerMessageCode messageCode)
        {
            Log(message, NLog.LogLevel.Error, messageCode);
        }
        public void Debug(string message, LoggerMessageCode messageCode)
        {
            Log(message, NLog.LogLevel.Debug, messageCode);
        }
        public void Warn(string message, LoggerMessageCode messageCode)
        {
            Log(message, NLog.LogLevel.Warn, messageCode);
        }
        public void Info(string message, LoggerMessageCode messageCode)
        {
            Log(message, NLog.LogLevel.Info, messageCode);
        }
        public void Trace(string message, LoggerMessageCode messageCode)
        {
            Log(message, NLog.LogLevel.Trace, messageCode);
        }

        public void Error(string message)
        {
            Log(message, NLog.LogLevel.Error, LoggerMessageCode.GenericErrorMessage);
        }
        public void Debug(string message)
        {
            Log(message, NLog.LogLevel.Debug, LoggerMessageCode.GenericDebugMessage);
        }
        public void Warn(string message)
        {
            Log(message, NLog.LogLevel.Warn, LoggerMessageCode.GenericWarningMessage);
        }
        public void Info(string message)
        {
            Log(message, NLog.LogLevel.Info, LoggerMessageCode.GenericInfoMessage);
        }
        public void Trace(string message)
        {
            Log(message, NLog.LogLevel.Trace, LoggerMessageCode.GenericTraceMessage);
        }

        /// <summary>
        /// Sends to NLog first and then to Sentry; any failure is logged as an error through the
        /// same logger instead of being thrown.
        /// </summary>
        private void Log(Exception ex, NLog.LogLevel level, LoggerMessageCode messageCode, string message)
        {
            try
            {
                var eventInfo = new LogEventInfo(level, _nlogLogger.Name, message);
                eventInfo.Properties.Add("EventId", (int)messageCode);
                eventInfo.Exception = ex;
                _nlogLogger.Log(eventInfo);
                PerformSentyLogging(ex, level, messageCode, message);
            }
            catch (Exception ex2)
            {
                _nlogLogger.Error(ex2);
            }
        }

        private void Log(Exception ex, NLog.LogLevel level, LoggerMessageCode messageCode)
        {
            try
            {
                // With no caller text, the exception's Message serves as both the log text and the
                // Sentry message.
                var eventInfo = new LogEventInfo(level, _nlogLogger.Name, ex.Message);
                eventInfo.Properties.Add("EventId", (int)messageCode);
                eventInfo.Exception = ex;
                _nlogLogger.Log(eventInfo);
                PerformSentyLogging(ex, level, messageCode, ex.Message);
            }
            catch (Exception ex2)
            {
                _nlogLogger.Error(ex2);
            }
        }

        private void Log(string message, NLog.LogLevel level, LoggerMessageCode messageCode)
        {
            try
            {
                var eventInfo = new LogEventInfo(level, _nlogLogger.Name, message);
                eventInfo.Properties.Add("EventId", (int)messageCode);
                _nlogLogger.Log(eventInfo);
                // Without an exception, Warn and above reach Sentry as a plain message event.
                PerformSentyLogging(null, level, messageCode, message);
            } 
            catch (Exception ex)
            {
                _nlogLogger.Error(ex);
            }
        }

        private void PerformSentyLogging(Exception ex, NLog.LogLevel level, LoggerMessageCode messageCode, string message)
        {
            try
            {
                // Nothing goes to Sentry without a client, or when this instance has
                // WriteToSentryIo off.
                if (_ravenClient == null || !WriteToSentryIo)
                    return;
                // Trace, Debug and Info only record Info breadcrumbs; Warn and above capture an
                // event, with a Warning breadcrumb first when an exception is attached.
                if (level < NLog.LogLevel.Warn)
                {
                    _ravenClient.AddTrail(new Breadcrumb(messageCode.ToString()) { Level = BreadcrumbLevel.Info, Message = message });
                }
                else
                {
                    SentryEvent evt;
                    if (ex != null)
                    {
                        _ravenClient.AddTrail(new Breadcrumb(messageCode.ToString()) { Level = BreadcrumbLevel.Warning, Message = message });
                        evt = new SentryEvent(ex);
                    }
                    else
                    {
                        evt = new SentryEvent(message);
                    }
                    // Warn maps to Warning and Error to Error; Fatal, the only other level that
                    // reaches here, maps to Fatal.
                    evt.Level = level == NLog.LogLevel.Warn ? ErrorLevel.Warning : level == NLog.LogLevel.Error ? ErrorLevel.Error : ErrorLevel.Fatal;
                    _ravenClient.Capture(evt);
                }
            }
            catch (Exception exSentry)
            {
                // After the first failure, later Sentry failures go unrecorded; that first one is
                // logged at Warn with the failing event's message code.
                if (_sentryLoggingErrorLogged)
                    return;
                var eventInfo = new LogEventInfo(NLog.LogLevel.Warn, _nlogLogger.Name, "Error with Sentry Logging (this does not affect the ADC running)");
                eventInfo.Properties.Add("EventId", (int)messageCode);
                eventInfo.Exception = exSentry;
                _nlogLogger.Log(eventInfo);
                _sentryLoggingErrorLogged = true;
            }
        }

        /// <summary>
        /// Starts true and is cleared only by the FileLoggerLevel setter.
        /// </summary>
        private static bool _stillUsingDefaultLogLevel = true;
    }
}
