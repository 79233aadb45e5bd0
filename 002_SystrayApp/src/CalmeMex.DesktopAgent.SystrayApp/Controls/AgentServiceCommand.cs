/*
 * Commands polled by the hook context's event loop, where None means idle.
 */
namespace CalmeMex.DesktopAgent.SystrayApp
{
    public enum AgentServiceCommand
    {
        None,
        Start,
        Pause,
        Continue,
        Stop
    }
}
