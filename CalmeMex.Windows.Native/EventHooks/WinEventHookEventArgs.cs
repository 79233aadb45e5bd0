using System;

namespace CalmeMex.Windows.Native.EventHooks
{
    /// <summary>
    /// The WinEvents that SystemListener listens to (winuser.h values)
    /// </summary>
    public enum WinEventHookEventType : uint
    {
        EVENT_SYSTEM_FOREGROUND = 0x0003
    }

    /// <summary>
    /// One WinEvent: which event, and the window it is about
    /// </summary>
    public class WinEventHookEventArgs : EventArgs
    {
        public WinEventHookEventArgs(WinEventHookEventType eventType, IntPtr window)
        {
            EventType = eventType;
            hWnd = window;
        }

        public WinEventHookEventType EventType { get; }

        public IntPtr hWnd { get; }
    }
}
