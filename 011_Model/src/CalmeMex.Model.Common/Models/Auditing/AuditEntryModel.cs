using System;

namespace CalmeMex.Model.Common.Models.Auditing
{
    /// <summary>
    /// One entry of the audit trail: who did what to which record, from where, when, and how it ended
    /// </summary>
    public class AuditEntryModel
    {
        public int AccountId { get; set; }
        public int? SystemUserId { get; set; }
        public string Username { get; set; }
        public int AuditEntryTypeId { get; set; }
        public string AuditEntryType { get; set; }
        public string IpAddress { get; set; }
        public DateTime? When { get; set; }
        public DateTime CreatedOn { get; set; }
        public TimeSpan? Duration { get; set; }
        public string OutcomeLabel { get; set; }
        public bool OutcomeSuccess { get; set; }
        public string TargetLabel { get; set; }
        public string TargetRootTable { get; set; }
        public int? TargetRootId { get; set; }
    }
}
