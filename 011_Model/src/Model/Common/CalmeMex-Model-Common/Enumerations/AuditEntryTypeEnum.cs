namespace CalmeMex.Model.Common.Enumerations
{
    /// <summary>
    /// Audit entry types of the reporting screens, beside the AuditAction ones
    /// </summary>
    public enum AuditEntryTypeEnum
    {
        GenerateNewReport = 140
    }
}
