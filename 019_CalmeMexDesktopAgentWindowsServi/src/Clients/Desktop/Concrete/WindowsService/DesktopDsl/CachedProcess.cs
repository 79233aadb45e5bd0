/*
 * Pairs a Process object with a file name string in one holder.
 */
using System.Diagnostics;

namespace CalmeMex.DesktopAgent.WindowsService.DesktopDsl
{
    public class CachedProcess
    {
        public Process Process { get; set; }
        public string FileName { get; set; }
    }
}
