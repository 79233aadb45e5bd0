/*
 * Status values for a migration job; an unset field defaults to Queued, value zero.
 */
namespace CalmeMex.Model.Common.Enumerations
{
    public enum MigrationJobStatusEnum
    {
        Queued,
        Processing,
        Succeeded,
        Failed
    }
}
