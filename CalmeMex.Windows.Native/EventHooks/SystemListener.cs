using System;
using CalmeMex.Windows.Native.Win32;

namespace CalmeMex.Windows.Native.EventHooks
{
    /// <summary>
    /// Listens to the desktop's foreground changes (SetWinEventHook, out of context, from the thread that starts it, which must pump messages)
    /// and passes them to one handler. Elsewhere than Windows there is no WinEvent hook: listening starts and stops, but no event comes.
    /// </summary>
    public static class SystemListener
    {
        private static readonly object Lock = new object();
        private static HookManager.WinHookEventHandler _handler;
        private static DesktopNativeMethods.WinEventProc _callback; // kept alive while the hook is set
        private static IntPtr _hook = IntPtr.Zero;
        private static volatile bool _paused;

        public static void StartListeningToEvents(HookManager.WinHookEventHandler handler)
        {
            lock (Lock)
            {
                _handler = handler;
                _paused = false;

                if (_hook != IntPtr.Zero || Environment.OSVersion.Platform != PlatformID.Win32NT)
                    return;

                _callback = OnWinEvent;
                _hook = DesktopNativeMethods.SetWinEventHook(
                    (uint)WinEventHookEventType.EVENT_SYSTEM_FOREGROUND, (uint)WinEventHookEventType.EVENT_SYSTEM_FOREGROUND,
                    IntPtr.Zero, _callback, 0, 0,
                    DesktopNativeMethods.WINEVENT_OUTOFCONTEXT | DesktopNativeMethods.WINEVENT_SKIPOWNPROCESS);
            }
        }

        public static void StopListeningToEvents()
        {
            lock (Lock)
            {
                if (_hook != IntPtr.Zero)
                {
                    DesktopNativeMethods.UnhookWinEvent(_hook);
                    _hook = IntPtr.Zero;
                }
                _callback = null;
                _handler = null;
            }
        }

        /// <summary>
        /// Events that come while paused are dropped
        /// </summary>
        public static void PauseListeningToEvents()
        {
            _paused = true;
        }

        public static void ResumeListeningToEvents()
        {
            _paused = false;
        }

        private static void OnWinEvent(IntPtr hWinEventHook, uint eventType, IntPtr hWnd, int idObject, int idChild, uint dwEventThread, uint dwmsEventTime)
        {
            if (_paused)
                return;

            _handler?.Invoke(null, new WinEventHookEventArgs((WinEventHookEventType)eventType, hWnd));
        }
    }
}
