/*
 * Numeric codes for directory object types and for the categories of messages and errors the
 * service logs.
 */
namespace CalmeMex.ActiveDirectory.EventMonitor.Model.Enums
{
    public enum ActiveDirectoryObjectType
    {
        User = 805306368,
        Group = 268435456
    }

    /// <summary>
    /// Values are not in numeric order, and no two are equal; leading zeros as in 0000001 are plain
    /// decimal literals in C#, giving 1 through 5.
    /// </summary>
    public enum CalmeMexErrorCode
    {
        FailedToProcessMessage = 1000,
        GenericDebugMessage = 0000001,
        GenericWarningMessage = 0000002,
        GenericErrorMessage = 0000003,
        FailedToInitializeDatabase = 500,
        ConnectionSettingsNotConfigured = 700,
        GenericInfoMessage = 0000004,
        GenericTraceMessage = 0000005,
        UnableToLoadConnectionSettings = 600,
        FailedToRegisterForChangeNotification = 800,
        ApiConnectionSettingsNotConfigured = 701,
        UnableToProcessMessageQueue = 900,
        FailedToStartApiAgent = 1100,
        ApiConnectionSettingsNotUpdated = 702
    }
}
