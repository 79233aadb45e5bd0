/*
 * Wraps Win32 window and process queries behind an interface that takes MockableProcess and nint
 * window handles.
 */
using System;
using Rectangle = System.Drawing.Rectangle;

namespace CalmeMex.DesktopAgent.SystrayApp.Helpers
{
    public interface IWin32Helper
    {
        string GetProcessFileName(MockableProcess process);

        Rectangle GetApplicationBounds(nint hWnd);

        nint GetForegroundWindow();

        string GetWindowText(nint hWnd);

        int GetProcessIdOfHandle(nint hWnd);
    }
}
