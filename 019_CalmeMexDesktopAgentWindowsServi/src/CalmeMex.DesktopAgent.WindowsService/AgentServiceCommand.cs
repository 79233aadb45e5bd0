namespace CalmeMex.DesktopAgent.WindowsService
{
    /// <summary>
    ///     Control commands for the desktop agent service worker
    /// </summary>
    public enum AgentServiceCommand
    {
        None,

        Start,

        Pause,

        Continue,

        Stop
    }
}
