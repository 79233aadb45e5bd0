/*
 * Extends an audit entry with the account, application name and application type it concerns.
 */
using CalmeMex.Model.Common.Models.Auditing;

namespace CalmeMex.Model.Common.Models.Auditing
{
    public class ApplicationAuditEntryModel : AuditEntryModel
    {
        public string AccountName { get; set; }
        public string ApplicationName { get; set; }
        public string ApplicationType { get; set; }
    }
}
