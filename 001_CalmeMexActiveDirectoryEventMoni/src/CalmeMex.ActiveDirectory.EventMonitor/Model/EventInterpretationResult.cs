namespace CalmeMex.ActiveDirectory.EventMonitor.Model
{
    /// <summary>
    /// What EventInterpreterService.InterpretEvent returns; the interpretation is told through its events
    /// </summary>
    public class EventInterpretationResult
    {
    }
}
