using System;
using System.Diagnostics;
using CalmeMex.Windows.Native.EventHooks;
using CalmeMex.Windows.Native.Win32;

namespace CalmeMex.Windows.Native
{
    /// <summary>
    /// What a foreground event is about: the window, the process that owns it and that process's executable.
    /// Process is null and ProcessFilename empty when the process can't be found or queried.
    /// </summary>
    public class OsEventDetails
    {
        public OsEventDetails(WinEventHookEventArgs e)
        {
            hApplicationWindow = e.hWnd;
            ProcessId = Win32Helper.GetProcessIdOfHandle(hApplicationWindow);
            try
            {
                Process = Process.GetProcessById(ProcessId);
                ProcessFilename = Win32Helper.GetProcessFileName(Process);
            }
            catch (Exception)
            {
                // gone, or not ours to query
            }
        }

        public IntPtr hApplicationWindow { get; }

        public int ProcessId { get; }

        public Process Process { get; }

        public string ProcessFilename { get; } = string.Empty;
    }
}
