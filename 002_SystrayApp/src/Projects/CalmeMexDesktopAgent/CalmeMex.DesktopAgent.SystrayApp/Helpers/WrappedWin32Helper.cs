/*
 * Implements IWin32Helper by forwarding every call to the static Win32Helper, so callers can
 * depend on the interface; the only adaptation is casting a MockableProcess to Process for the
 * file-name lookup.
 */
using System.Diagnostics;
using System.Drawing;
using CalmeMex.Windows.Native.Win32;

namespace CalmeMex.DesktopAgent.SystrayApp.Helpers
{
    public sealed class WrappedWin32Helper : IWin32Helper
    {
        public string GetProcessFileName(MockableProcess process) =>
            Win32Helper.GetProcessFileName((Process)process);

        public Rectangle GetApplicationBounds(IntPtr hWnd) => Win32Helper.GetApplicationBounds(hWnd);

        public IntPtr GetForegroundWindow() => Win32Helper.GetForegroundWindow();

        public string GetWindowText(IntPtr hWnd) => Win32Helper.GetWindowText(hWnd);

        public int GetProcessIdOfHandle(IntPtr hWnd) => Win32Helper.GetProcessIdOfHandle(hWnd);
    }
}
