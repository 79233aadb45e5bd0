/*
 * Pairs a wrapped process with a file name, so the two can be stored and passed around together.
 */
using CalmeMex.DesktopAgent.SystrayApp.Helpers;

namespace CalmeMex.DesktopAgent.SystrayApp.DesktopDsl
{
    public class CachedProcess
    {
        public MockableProcess Process { get; set; }
        
        public string FileName { get; set; }
    }
}
