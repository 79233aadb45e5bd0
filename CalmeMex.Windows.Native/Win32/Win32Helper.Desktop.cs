using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Threading;

namespace CalmeMex.Windows.Native.Win32
{
    /// <summary>
    /// The windows, processes, focus and input that the desktop agent (002) and the desktop service (025) work with, through user32 and kernel32.
    /// Elsewhere than Windows (Mono on Linux) there are no such windows to find: handles are zero, texts and lists empty, bounds empty,
    /// and the actions do nothing and report failure; a process's file name is that of its executable.
    /// </summary>
    public static partial class Win32Helper
    {
        private static bool OnWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// The window the user works in, or zero
        /// </summary>
        public static IntPtr GetForegroundWindow()
        {
            return OnWindows ? DesktopNativeMethods.GetForegroundWindow() : IntPtr.Zero;
        }

        /// <summary>
        /// The caption of a window (or the text of a control)
        /// </summary>
        public static string GetWindowText(IntPtr hWnd)
        {
            if (!OnWindows)
                return string.Empty;

            var text = new StringBuilder(DesktopNativeMethods.GetWindowTextLength(hWnd) + 1);
            DesktopNativeMethods.GetWindowText(hWnd, text, text.Capacity);
            return text.ToString();
        }

        public static string GetForegroundWindowText()
        {
            return GetWindowText(GetForegroundWindow());
        }

        /// <summary>
        /// The ID of the process that owns a window, or 0
        /// </summary>
        public static int GetProcessIdOfHandle(IntPtr hWnd)
        {
            if (!OnWindows)
                return 0;

            DesktopNativeMethods.GetWindowThreadProcessId(hWnd, out uint processId);
            return (int)processId;
        }

        /// <summary>
        /// The full path of a process's executable (works across 32/64-bit); throws Win32Exception ("Access is denied") for a process the user may not query
        /// </summary>
        public static string GetProcessFileName(Process process)
        {
            if (!OnWindows)
                return process.MainModule?.FileName ?? string.Empty;

            IntPtr hProcess = DesktopNativeMethods.OpenProcess(DesktopNativeMethods.PROCESS_QUERY_LIMITED_INFORMATION, false, process.Id);
            if (hProcess == IntPtr.Zero)
                throw new Win32Exception();
            try
            {
                var fileName = new StringBuilder(1024);
                int size = fileName.Capacity;
                if (!DesktopNativeMethods.QueryFullProcessImageName(hProcess, 0, fileName, ref size))
                    throw new Win32Exception();
                return fileName.ToString();
            }
            finally
            {
                DesktopNativeMethods.CloseHandle(hProcess);
            }
        }

        /// <summary>
        /// A window's rectangle in screen coordinates; throws Win32Exception when the window has gone
        /// </summary>
        public static Rectangle GetApplicationBounds(IntPtr hWnd)
        {
            if (!OnWindows)
                return Rectangle.Empty;

            if (!DesktopNativeMethods.GetWindowRect(hWnd, out DesktopNativeMethods.RECT rect))
                throw new Win32Exception();
            return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }

        public static bool IsWindowVisible(IntPtr hWnd)
        {
            return OnWindows && DesktopNativeMethods.IsWindowVisible(hWnd);
        }

        /// <summary>
        /// Every descendant window (control) of a window, in Z order
        /// </summary>
        public static List<IntPtr> GetChildWindows(IntPtr hWndParent)
        {
            var children = new List<IntPtr>();
            if (OnWindows)
            {
                DesktopNativeMethods.EnumChildWindows(hWndParent, (hWnd, lParam) =>
                {
                    children.Add(hWnd);
                    return true;
                }, IntPtr.Zero);
            }
            return children;
        }

        /// <summary>
        /// The class a window is a kind of (e.g. "Edit", "Button"), also for superclassed controls
        /// </summary>
        public static string RealGetWindowClass(IntPtr hWnd)
        {
            if (!OnWindows)
                return string.Empty;

            var className = new StringBuilder(256);
            DesktopNativeMethods.RealGetWindowClass(hWnd, className, (uint)className.Capacity);
            return className.ToString();
        }

        /// <summary>
        /// The identifier of a control in its dialog box, or 0
        /// </summary>
        public static int GetDialogControlId(IntPtr hWnd)
        {
            return OnWindows ? DesktopNativeMethods.GetDlgCtrlID(hWnd) : 0;
        }

        /// <summary>
        /// Gives the keyboard focus to a control of the foreground window, which belongs to another thread
        /// </summary>
        public static void SetFocusInForegroundWindow(IntPtr hWndControl)
        {
            if (!OnWindows)
                return;

            uint foregroundThread = DesktopNativeMethods.GetWindowThreadProcessId(DesktopNativeMethods.GetForegroundWindow(), out _);
            uint thisThread = DesktopNativeMethods.GetCurrentThreadId();
            bool attached = foregroundThread != thisThread && DesktopNativeMethods.AttachThreadInput(thisThread, foregroundThread, true);
            try
            {
                DesktopNativeMethods.SetFocus(hWndControl);
            }
            finally
            {
                if (attached)
                    DesktopNativeMethods.AttachThreadInput(thisThread, foregroundThread, false);
            }
        }

        /// <summary>
        /// Sets the text of a window or control (WM_SETTEXT)
        /// </summary>
        public static void SendTextToWindow(IntPtr hWnd, string text)
        {
            if (OnWindows)
                DesktopNativeMethods.SendMessage(hWnd, DesktopNativeMethods.WM_SETTEXT, IntPtr.Zero, text ?? string.Empty);
        }

        /// <summary>
        /// Moves the mouse to a point of the screen and clicks its left button there
        /// </summary>
        public static void MouseLeftClick(int x, int y)
        {
            if (!OnWindows)
                return;

            DesktopNativeMethods.SetCursorPos(x, y);
            DesktopNativeMethods.mouse_event(DesktopNativeMethods.MOUSEEVENTF_LEFTDOWN, 0, 0, 0, UIntPtr.Zero);
            DesktopNativeMethods.mouse_event(DesktopNativeMethods.MOUSEEVENTF_LEFTUP, 0, 0, 0, UIntPtr.Zero);
        }

        /// <summary>
        /// Brings a window to the foreground, trying one way after another within the timeout; tells which way worked
        /// </summary>
        public static bool SetWindowAsForegroundAndWait(IntPtr hWnd, int timeoutMs, out string methodUsed)
        {
            methodUsed = "None";
            if (!OnWindows || hWnd == IntPtr.Zero)
                return false;

            if (DesktopNativeMethods.GetForegroundWindow() == hWnd)
            {
                methodUsed = "AlreadyForeground";
                return true;
            }

            var ways = new (string Name, Func<IntPtr, int, bool> Way)[]
            {
                ("SetForegroundWindow", (h, t) => { DesktopNativeMethods.SetForegroundWindow(h); return WaitUntilForeground(h, t); }),
                ("Switch", SetWindowAsForegroundAndWaitSwitch),
                ("ThreadLinked", SetWindowAsForegroundAndWaitThreadLinked),
                ("AltTab", SetWindowAsForegroundAndWaitAltTab),
                ("ShowWindow", SetWindowAsForegroundAndWaitShowWindow),
                ("HotkeyRestore", SetWindowAsForegroundAndWaitHotkeyRestore),
            };
            int share = Math.Max(timeoutMs / ways.Length, 0);
            foreach (var way in ways)
            {
                methodUsed = way.Name;
                if (way.Way(hWnd, share))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// SwitchToThisWindow, as the task switcher does
        /// </summary>
        public static bool SetWindowAsForegroundAndWaitSwitch(IntPtr hWnd, int timeoutMs)
        {
            if (!OnWindows)
                return false;

            DesktopNativeMethods.SwitchToThisWindow(hWnd, true);
            return WaitUntilForeground(hWnd, timeoutMs);
        }

        /// <summary>
        /// Joins this thread's input to the foreground window's thread, which may then hand over the foreground
        /// </summary>
        public static bool SetWindowAsForegroundAndWaitThreadLinked(IntPtr hWnd, int timeoutMs)
        {
            if (!OnWindows)
                return false;

            uint foregroundThread = DesktopNativeMethods.GetWindowThreadProcessId(DesktopNativeMethods.GetForegroundWindow(), out _);
            uint thisThread = DesktopNativeMethods.GetCurrentThreadId();
            bool attached = foregroundThread != thisThread && DesktopNativeMethods.AttachThreadInput(thisThread, foregroundThread, true);
            try
            {
                DesktopNativeMethods.BringWindowToTop(hWnd);
                DesktopNativeMethods.SetForegroundWindow(hWnd);
            }
            finally
            {
                if (attached)
                    DesktopNativeMethods.AttachThreadInput(thisThread, foregroundThread, false);
            }
            return WaitUntilForeground(hWnd, timeoutMs);
        }

        /// <summary>
        /// Holds Alt while setting the foreground window, so that this process counts as the one the user last gave input to
        /// </summary>
        public static bool SetWindowAsForegroundAndWaitAltTab(IntPtr hWnd, int timeoutMs)
        {
            if (!OnWindows)
                return false;

            DesktopNativeMethods.keybd_event(DesktopNativeMethods.VK_MENU, 0, DesktopNativeMethods.KEYEVENTF_EXTENDEDKEY, UIntPtr.Zero);
            DesktopNativeMethods.SetForegroundWindow(hWnd);
            DesktopNativeMethods.keybd_event(DesktopNativeMethods.VK_MENU, 0, DesktopNativeMethods.KEYEVENTF_EXTENDEDKEY | DesktopNativeMethods.KEYEVENTF_KEYUP, UIntPtr.Zero);
            return WaitUntilForeground(hWnd, timeoutMs);
        }

        /// <summary>
        /// Minimises and restores the window, which brings it back on top
        /// </summary>
        public static bool SetWindowAsForegroundAndWaitShowWindow(IntPtr hWnd, int timeoutMs)
        {
            if (!OnWindows)
                return false;

            DesktopNativeMethods.ShowWindow(hWnd, DesktopNativeMethods.SW_MINIMIZE);
            DesktopNativeMethods.ShowWindow(hWnd, DesktopNativeMethods.SW_RESTORE);
            DesktopNativeMethods.SetForegroundWindow(hWnd);
            return WaitUntilForeground(hWnd, timeoutMs);
        }

        /// <summary>
        /// Restores the window (from minimised) and shows it in the foreground
        /// </summary>
        public static bool SetWindowAsForegroundAndWaitHotkeyRestore(IntPtr hWnd, int timeoutMs)
        {
            if (!OnWindows)
                return false;

            if (DesktopNativeMethods.IsIconic(hWnd))
                DesktopNativeMethods.ShowWindow(hWnd, DesktopNativeMethods.SW_RESTORE);
            DesktopNativeMethods.SetForegroundWindow(hWnd);
            return WaitUntilForeground(hWnd, timeoutMs);
        }

        private static bool WaitUntilForeground(IntPtr hWnd, int timeoutMs)
        {
            var waited = Stopwatch.StartNew();
            while (DesktopNativeMethods.GetForegroundWindow() != hWnd)
            {
                if (waited.ElapsedMilliseconds >= timeoutMs)
                    return false;
                Thread.Sleep(10);
            }
            return true;
        }
    }
}
