/*
 * Wraps text content, an optional severity and a type label for syslog output; the audit
 * constructors turn an audit entry into a comma-separated key=value string through
 * SerialiseAuditEntry and tag it with type "Audit". Severity stays null unless a severity
 * constructor is used.
 */
using CalmeMex.Logging;
using CalmeMex.Model.Common.Models.Auditing;
using System.Text;

namespace CalmeMex.Model.Common.Models
{
    public class SyslogMessage
    {
        public Severity? Severity { get; set; }
        public string Content { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// Content and Type start as empty strings rather than null.
        /// </summary>
        public SyslogMessage()
        {
            this.Content = string.Empty;
            this.Type = string.Empty;
        }

        public SyslogMessage(string content, string type = "")
        {
            this.Content = content;
            this.Type = type;
        }

        public SyslogMessage(Severity severity, string content, string type = "")
        {
            this.Severity = severity;
            this.Content = content;
            this.Type = type;
        }

        public SyslogMessage(AuditEntryModel auditEntry)
            : this(SerialiseAuditEntry(auditEntry), "Audit")
        {
        }

        public SyslogMessage(Severity severity, AuditEntryModel auditEntry)
            : this(severity, SerialiseAuditEntry(auditEntry), "Audit")
        {
        }

        /// <summary>
        /// Emits fields in a fixed order: Username, else SystemUserId, else neither;
        /// AuditEntryType, else its numeric id; IpAddress and When only when present; then the
        /// three outcome and target fields every time. Example: no username, SystemUserId 4, no
        /// type name, type id 2, no IP or time gives
        /// "SystemUserId=4,AuditEntryTypeId=2,OutcomeLabel=…,OutcomeSuccess=…,TargetLabel=…" with
        /// no trailing comma. A null entry yields an empty string.
        /// </summary>
        public static string SerialiseAuditEntry(AuditEntryModel auditEntry)
        {
            if (auditEntry == null)
            {
                return string.Empty;
            }

            var builder = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(auditEntry.Username))
            {
                builder.Append($"Username={auditEntry.Username},");
            }
            else if (auditEntry.SystemUserId.HasValue)
            {
                builder.Append($"SystemUserId={auditEntry.SystemUserId.Value},");
            }

            if (!string.IsNullOrWhiteSpace(auditEntry.AuditEntryType))
            {
                builder.Append($"AuditEntryType={auditEntry.AuditEntryType},");
            }
            else
            {
                builder.Append($"AuditEntryTypeId={auditEntry.AuditEntryTypeId},");
            }

            if (!string.IsNullOrWhiteSpace(auditEntry.IpAddress))
            {
                builder.Append($"IpAddress={auditEntry.IpAddress},");
            }

            if (auditEntry.When.HasValue)
            {
                builder.Append($"When={auditEntry.When.Value},");
            }

            builder.Append($"OutcomeLabel={auditEntry.OutcomeLabel},");
            builder.Append($"OutcomeSuccess={auditEntry.OutcomeSuccess},");
            builder.Append($"TargetLabel={auditEntry.TargetLabel}");

            return builder.ToString();
        }
    }
}
