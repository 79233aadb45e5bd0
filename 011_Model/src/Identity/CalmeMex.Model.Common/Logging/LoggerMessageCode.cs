namespace CalmeMex.Model.Common.Logging
{
    public enum LoggerMessageCode
    {
        GenericTraceMessage = 0x00000001,
        GenericDebugMessage = 0x00000002,
        GenericInfoMessage = 0x00000003,
        GenericWarningMessage = 0x00000004,
        GenericErrorMessage = 0x00000005,
        ServiceStarted = 0x0000000A,
        ServiceStopped = 0x0000000B,
        ServicePaused = 0x0000000C,
        ServiceContinued = 0x0000000D,
        ServiceStartupError = 0x0000000F,
        ServiceStopError = 0x00000010,
        ConnectivityError = 0x00000011,
        SchedulerStartupError = 0x00000014,
        SchedulerStopError = 0x00000015,
        MessagingHubError = 0x0000001E,
        UserAccountDisabled = 0x00000028,
        FailedToProcessMessage = 0x000003e8,
        FailedToInitializeDatabase = 0x000001F4,
        FailedToConnectToServer = 0x000001FE,
        UnableToLoadConnectionSettings = 0x00000258,
        ConnectionSettingsNotConfigured = 0x000002BC,
        ApiConnectionSettingsNotConfigured = 0x000002BD,
        ApiConnectionSettingsNotUpdated = 0x000002BE,
        FailedToRegisterForChangeNotification = 0x00000320,
        UnableToProcessMessageQueue = 0x00000384,
        FailedToStartApiAgent = 0x0000044c,
    }
}
