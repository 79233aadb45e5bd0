using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Models.Auditing;
using CalmeMex.Logging;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.V3Api.Payloads
{
    /// <summary>
    /// Class to represent a batach of syslog messages.
    /// </summary>
    public class AdcSyslogPayload
    {
        /// <summary>
        /// The account identifier that is used to uniquely identify the account done within an ADC registration.
        /// </summary>
        public string AccountIdentifier { get; set; }

        /// <summary>
        /// Collection of audit messages that will be sent to the client, they will then be able to log them to their syslog server.
        /// </summary>
        public List<SyslogMessage> SyslogMessages { get; set; }

        /// <summary>
        /// Default self referening constructor
        /// </summary>
        public AdcSyslogPayload()
        {
            this.SyslogMessages = new List<SyslogMessage>();
        }

        /// <summary>
        /// Constructor taking audit entries.
        /// </summary>
        /// <param name="accountIdentifier">The account identifier of the ADC registration.</param>
        /// <param name="auditEntries">The collection of audit entries to be added to the payload and sent to the ADC client.</param>
        public AdcSyslogPayload(string accountIdentifier, List<AuditEntryModel> auditEntries)
            : this()
        {
            this.AccountIdentifier = accountIdentifier;

            foreach (var audit in auditEntries)
            {
                this.SyslogMessages.Add(new SyslogMessage(audit));
            }
        }

        /// <summary>
        /// Constructor taking audit entries and a severity
        /// </summary>
        /// <param name="accountIdentifier">The account identifier of the ADC registration.</param>
        /// <param name="severity">The severity of the syslog messages.</param>
        /// <param name="auditEntries">The collection of audit entries to be added to the payload and sent to the ADC client.</param>
        public AdcSyslogPayload(string accountIdentifier, Severity severity, List<AuditEntryModel> auditEntries)
            : this()
        {
            this.AccountIdentifier = accountIdentifier;

            foreach (var audit in auditEntries)
            {
                this.SyslogMessages.Add(new SyslogMessage(severity, audit));
            }
        }

        public AdcSyslogPayload(string accountIdentifier, IEnumerable<SyslogMessage> messages)
            : this()
        {
            this.AccountIdentifier = accountIdentifier;
            this.SyslogMessages.AddRange(messages);
        }
    }
}
