/*
 * Audit action codes with explicit numeric values, running 100 to 104 and then 116 to 118.
 */
namespace CalmeMex.Model.Common.Enumerations
{
    public enum AuditAction
    {
        Created = 100,

        Read = 101,

        Updated = 102,

        Deleted = 103,

        Executed = 104,

        LoginAttempt = 116,

        PASSWORD_COPIED = 117,

        INFO_RETRIEVED = 118,
    }
}
