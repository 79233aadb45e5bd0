// Stand-in for SyslogNet.Client's SyslogMessage (SyslogNet.Client is not served): one syslog message as RFC 5424 describes it.
using System;
using CalmeMex.Logging;

namespace SyslogNet.Client
{
    public class SyslogMessage
    {
        public SyslogMessage(DateTimeOffset? dateTimeOffset, Facility facility, Severity severity, string hostName, string appName, string procId, string msgId, string message)
        {
            DateTimeOffset = dateTimeOffset;
            Facility = facility;
            Severity = severity;
            HostName = hostName;
            AppName = appName;
            ProcId = procId;
            MsgId = msgId;
            Message = message;
        }

        public int Version => 1;
        public DateTimeOffset? DateTimeOffset { get; }
        public Facility Facility { get; }
        public Severity Severity { get; }
        public string HostName { get; }
        public string AppName { get; }
        public string ProcId { get; }
        public string MsgId { get; }
        public string Message { get; }
    }
}
