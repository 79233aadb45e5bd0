/*
 * Describes one audited request: session, caller address and user name, the URL and time accessed,
 * referrer, free-form data and browser details; it only carries values and derives nothing.
 */
using System;

namespace CalmeMex.Model.Common.Models
{
    public class AuditModel
    {
        public string SessionId { get; set; }
        public int AuditId { get; set; }
        public string IpAddress { get; set; }
        public string UserName { get; set; }
        public string UrlAccessed { get; set; }
        public DateTime TimeAccessed { get; set; }
        public string ReferringUrl { get; set; }
        public string Data { get; set; }
        public string UserAgent { get; set; }
        public string Browser { get; set; }
        public string BrowserVersion { get; set; }
    }
}
