/*
 * Contract for parameter objects that carry a single, settable audit entry model.
 */
namespace CalmeMex.Model.Common.V2Api.Audit
{
    using CalmeMex.Model.Common.Models.Auditing;

    public interface IAuditEntryParameters
    {
        AuditEntryModel EntryModel { get; set; }
    }
}
