/*
 * Writes timestamped, level-filtered lines through System.Diagnostics.Trace into one file in a
 * CalmeMex folder under the path given by Win32Helper.GetLocalLowFolderPath. The file name, level
 * and listener are static, so every instance writes to the same file and adds only its own context
 * text. Setting LogFile, directly or through GetLogger's default, creates the listener. Before
 * each write, CheckForRollover renames the file once it was last written on an earlier day, then
 * starts a fresh one.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using CalmeMex.Windows.Native.Win32;

namespace CalmeMex.Logging
{
    public class ProtectedModeLogger : ILogger
    {
        private static readonly String _logPath = Path.Combine(Win32Helper.GetLocalLowFolderPath(), "CalmeMex");
        public static String FullLogFilename { get { return Path.Combine(_logPath, _logFile); } }
        /// <summary>
        /// A message is written only when this compares less than or equal to the message's level.
        /// </summary>
        public static LogLevel LogLevel { get; set; }
        public static Int32 NumArchivesToRetain { get; set; }


        private static String _logFile;
        public static String LogFile
        {
            get { return _logFile; }
            set
            {
                // Reassigning the current name does nothing, so the listener is not rebuilt.
                if (_logFile != value)
                {
                    SetupFileTraceListener(value);
                }
            }
        }

        private static void SetupFileTraceListener(String traceFileName)
        {
            _logFile = traceFileName;

            // The name is stored before this check, so a blank name clears LogFile but keeps any
            // existing listener.
            if (String.IsNullOrWhiteSpace(_logFile))
                return;

            // Create the log director if it doesn't exist.
            Directory.CreateDirectory(_logPath);

            // Stop listening to trace events and dispose of the old file trace listener.
            if (System.Diagnostics.Trace.Listeners.Contains(FileTraceListener))
                System.Diagnostics.Trace.Listeners.Remove(FileTraceListener);

            // Set up to write to the file we've been assigned.
            FileTraceListener = new TextWriterTraceListener(FullLogFilename);
            // Trace listeners are process-wide, so anything else in the process writing to Trace
            // also lands in this file.
            System.Diagnostics.Trace.Listeners.Add(FileTraceListener);
            System.Diagnostics.Trace.AutoFlush = true;
            System.Diagnostics.Trace.WriteLine(String.Format("New Listener Started. Log Level is {0}",LogLevel));

        }

        public static ProtectedModeLogger GetLogger(String context)
        {
            // With no name set yet, the file defaults to UnknownApp.log so the first logger has a
            // listener.
            if (String.IsNullOrWhiteSpace(LogFile))
                LogFile = "UnknownApp.log";

            return new ProtectedModeLogger(context);
        }

        private static TextWriterTraceListener FileTraceListener;
        
        private readonly String _context;
        private static readonly Object _ROLLOVER_LOCK_OBJECT = new Object();

        public ProtectedModeLogger(String context)
        {
            _context = context;
            // Each construction sets the shared archive count back to 5.
            NumArchivesToRetain = 5;
        }

        public ProtectedModeLogger(Type context) : this(context.FullName)
        {
        }

        private void CheckForRollover()
        {
            // The lock lets only one thread close, move and reopen the file; a failure is traced
            // and the write goes ahead.
            lock (_ROLLOVER_LOCK_OBJECT)
            {
                try
                {
                    DateTime fileLastWriteTime = File.GetLastWriteTime(FullLogFilename);

                    // Compares local calendar dates, so the first write of a new day rolls over a
                    // file last written on an earlier day.
                    if (fileLastWriteTime.Date != DateTime.Now.Date)
                    {
                        System.Diagnostics.Trace.WriteLine("Rolling over log file.");
                        // The greedy first group runs to the last dot, leaving the extension in
                        // group 2; a name with no dot does not match and is not rolled over.
                        var r = new Regex(@"^(.*\.)(.*$)");
                        Match m = r.Match(FullLogFilename);
                        if (!m.Success)
                        {
                            System.Diagnostics.Trace.WriteLine("Could not resolve rollover filename for " + FullLogFilename);
                            return;
                        }

                        String filenameNoExt = m.Groups[1].Value;
                        String fileExtension = m.Groups[2].Value;

                        String dateString = String.Format("{0}-{1}-{2}", fileLastWriteTime.Year, fileLastWriteTime.Month, fileLastWriteTime.Day);
                        
                        // The date goes unpadded between name and extension: Agent.log last
                        // written on day 5 of month 3 of year Y becomes Agent.Y-3-5.log.
                        String rolloverFilename = String.Format("{0}{1}.{2}", filenameNoExt, dateString, fileExtension);

                        // Flushing first puts buffered lines into the old file before it is closed
                        // and moved.
                        System.Diagnostics.Trace.Flush();
                        // Close the file, get rid of the file trace listener, and then move the file.
                        FileTraceListener.Close();
                        FileTraceListener.Dispose();
                        // Removes every Trace listener, not only the file one; the setup in
                        // finally adds back only the file listener.
                        System.Diagnostics.Trace.Listeners.Clear();
                        try
                        {
                            File.Move(FullLogFilename, rolloverFilename);
                        }
                        finally
                        {
                            // In finally, so writing resumes to a file of the same name even when
                            // the move fails.
                            SetupFileTraceListener(_logFile);
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Rollover Exception " + ex.Message);
                }
            }
        }

        public void Trace(String message)
        {
            if (LogLevel <= LogLevel.Trace)
                WriteLine(String.Format("TRACE\t{0}", message));
        }
        public void Trace(String message, Exception ex)
        {
            if (LogLevel <= LogLevel.Trace)
                WriteLine(String.Format("TRACE\tEXCEPTION\t{0}", message), ex);
        }

        public void Debug(String message)
        {
            if (LogLevel <= LogLevel.Debug)
                WriteLine(String.Format("DEBUG\t{0}", message));
        }
        public void Debug(String message, Exception ex)
        {
            if (LogLevel <= LogLevel.Debug)
                WriteLine(String.Format("DEBUG\tEXCEPTION\t{0}", message), ex);
        }

        public void Info(String message)
        {
            if (LogLevel <= LogLevel.Info)
                WriteLine(String.Format("INFO\t{0}", message));
        }
        public void Info(String message, Exception ex)
        {
            if (LogLevel <= LogLevel.Info)
                WriteLine(String.Format("INFO\tEXCEPTION\t{0}", message), ex);
        }

        public void Trace(Exception ex, String message) => Trace(message, ex);
        public void Debug(Exception ex, String message) => Debug(message, ex);
        public void Info(Exception ex, String message) => Info(message, ex);

        public void Warn(String message)
        {
            if (LogLevel <= LogLevel.Warn)
                WriteLine(String.Format("WARN\t{0}", message));
        }

        public void Error(Exception ex) => Error(ex.Message, ex);
        public void Error(Exception ex, String message) => Error(message, ex);
        public void Error(Exception ex, LoggerMessageCode messageCode) => Error(messageCode.ToString(), ex);
        /// <summary>
        /// The message code is not written; only the message and exception are.
        /// </summary>
        public void Error(Exception ex, LoggerMessageCode messageCode, String message) => Error(message, ex);

        public void Error(String message)
        {
            if (LogLevel <= LogLevel.Error)
                WriteLine(String.Format("ERROR\t{0}",message));
        }

        public void Error(String message, Exception ex)
        {
            if (LogLevel <= LogLevel.Error)
                WriteLine(String.Format("ERROR\tEXCEPTION\t{0}", message), ex);
        }

        private void WriteLine(String message)
        {
            CheckForRollover();
            // Short date in the current culture, then time to tenths of a second, before the
            // context and message.
            var timestamp = DateTime.Now.ToShortDateString() + " " + String.Format("{0:HH:mm:ss.f}",DateTime.Now);

            System.Diagnostics.Trace.WriteLine(String.Format("{0} {1}:\t{2}", timestamp, _context, message));
        }

        private void WriteLine(String message, Exception ex)
        {
            if (ex == null)
            {
                WriteLine(message);
                return;
            }

            // The exception's message and stack trace, then those of each inner exception, follow
            // the header line.
            CheckForRollover();
            var sb = new StringBuilder();
            sb.AppendLine(ex.Message);
            sb.AppendLine(ex.StackTrace);

            var innerEx = ex.InnerException;
            while (innerEx != null)
            {
                sb.AppendLine("Inner Exception: " + innerEx.Message);
                sb.AppendLine(innerEx.StackTrace);
                innerEx = innerEx.InnerException;
            }
            var timestamp = DateTime.Now.ToShortDateString() + " " + String.Format("{0:HH:mm:ss.f}", DateTime.Now);

            System.Diagnostics.Trace.WriteLine(String.Format("{0} {1}:\t{2}\r\n{3}", timestamp, _context, message, sb));
        }
    }
}
