/*
 * Bundles a process, a foreground option and a millisecond timeout as one parameter object.
 */
using System.Diagnostics;


namespace CalmeMex.DomainSpecificLanguages.DesktopScript.Dto
{
    public class BringToForegroundOptions
    {
        public Process Process { get; set; }
        public BringToForegroundOption Option { get; set; }
        public int TimeoutMs { get; set; }
    }
}
