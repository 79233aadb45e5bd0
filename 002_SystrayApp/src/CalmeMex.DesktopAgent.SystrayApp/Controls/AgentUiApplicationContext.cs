using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace CalmeMex.DesktopAgent.SystrayApp.Controls
{
    /// <summary>
    /// The agent's tray icon, which keeps the UI thread running (Application.Run) and shows the agent's notifications as balloons.
    /// Made on first use, on the thread that runs it; notifications from other threads are passed to that thread.
    /// </summary>
    public class AgentUiApplicationContext : ApplicationContext
    {
        private const int BalloonTimeoutMs = 5000;

        private static readonly Lazy<AgentUiApplicationContext> _current = new Lazy<AgentUiApplicationContext>(() => new AgentUiApplicationContext());

        public static AgentUiApplicationContext Current => _current.Value;

        private readonly NotifyIcon _notifyIcon;
        private readonly SynchronizationContext _uiThread;

        private AgentUiApplicationContext()
        {
            _uiThread = new WindowsFormsSynchronizationContext();
            _notifyIcon = new NotifyIcon
            {
                Icon = SystemIcons.Application,
                Text = "CalmeMex Desktop Agent",
                Visible = true
            };
        }

        public void ShowInfoNotificationMessage(string title, string message)
        {
            ShowBalloon(title, message, ToolTipIcon.Info);
        }

        public void ShowErrorNotificationMessage(string title, string message)
        {
            ShowBalloon(title, message, ToolTipIcon.Error);
        }

        private void ShowBalloon(string title, string message, ToolTipIcon icon)
        {
            _uiThread.Post(_ => _notifyIcon.ShowBalloonTip(BalloonTimeoutMs, title, message, icon), null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _notifyIcon.Visible = false;
                _notifyIcon.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
