// Stand-in for SharpRaven.Data (SharpRaven is not served by NuGet): the event and breadcrumb that RavenClient sends.
using System;

namespace SharpRaven.Data
{
    public enum ErrorLevel
    {
        Fatal,
        Error,
        Warning,
        Info,
        Debug
    }

    public enum BreadcrumbLevel
    {
        Debug,
        Info,
        Warning,
        Error,
        Critical
    }

    public class Breadcrumb
    {
        public Breadcrumb(string category)
        {
            Category = category;
        }

        public string Category { get; }
        public BreadcrumbLevel Level { get; set; }
        public string Message { get; set; }
    }

    public class SentryEvent
    {
        public SentryEvent(Exception exception)
        {
            Exception = exception;
            Message = exception.Message;
            Level = ErrorLevel.Error;
        }

        public SentryEvent(string message)
        {
            Message = message;
            Level = ErrorLevel.Error;
        }

        public Exception Exception { get; }
        public string Message { get; }
        public ErrorLevel Level { get; set; }
    }
}
