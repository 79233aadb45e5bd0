/*
 * Search parameters for account audits, with a flag for date ordering.
 */
namespace CalmeMex.Model.Common.V2Api.Audit
{
    public class AccountAuditRequestParameters : SearchRequestBaseParameters
    {
        public bool DisplayAscendingDates { get; set; }
    }
}
