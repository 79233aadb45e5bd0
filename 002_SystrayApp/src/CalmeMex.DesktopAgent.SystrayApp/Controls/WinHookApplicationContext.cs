/*
 * Other threads set Command, and a polling loop on the context's thread dispatches it to the
 * SystemListener. The constructor starts a 250 ms WinForms timer and signals the caller's start
 * event. The first tick enters EventLoop, which reads and resets Command every 100 ms until
 * ThreadExit clears the running flag.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using CalmeMex.Windows.Native;
using CalmeMex.Windows.Native.EventHooks;
using CalmeMex.DesktopAgent.SystrayApp.SystemMonitor;

namespace CalmeMex.DesktopAgent.SystrayApp.Controls
{
    /// <summary>
    /// Application context that owns the WinEvent hook listener and serves
    /// start, pause, resume and stop commands in a polling loop.
    /// </summary>
    public class WinHookApplicationContext : ApplicationContext
    {
        private static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();
        /// <summary>
        /// Written by other threads and reset to None by the loop after each dispatch, so each
        /// command is served once.
        /// </summary>
        public volatile AgentServiceCommand Command;
        private HookManager.WinHookEventHandler _winHookEventHandler;
        private volatile bool _eventLoopRunning;


        /// <summary>
        /// Start passes the handler combined at that moment, so handlers added afterwards are not
        /// passed to the listener.
        /// </summary>
        public event HookManager.WinHookEventHandler OnWinHookEvent
        {
            add
            {
                _winHookEventHandler += value;
            }
            remove
            {
                _winHookEventHandler -= value;
            }
        }

        private System.Windows.Forms.Timer _delayLoopStartTimer = new System.Windows.Forms.Timer();

        public WinHookApplicationContext(ManualResetEventSlim hookMonitorStart)
        {
            this.ThreadExit += new EventHandler(WinHookApplicationContext_ThreadExit);
            // A WinForms timer ticks through the thread's message loop, so the event loop begins
            // only once that loop is running.
            _delayLoopStartTimer.Enabled = true;
            _delayLoopStartTimer.Interval = 250;
            _delayLoopStartTimer.Tick += new EventHandler(_delayLoopStartTimer_Tick);
            _delayLoopStartTimer.Start();

            // Signals a waiting thread that the context has been constructed.
            hookMonitorStart?.Set();
        }

        private void _delayLoopStartTimer_Tick(object sender, EventArgs e)
        {
            // Disabled so the tick fires once; EventLoop does not return until the loop stops.
            _delayLoopStartTimer.Enabled = false;
            // *** Start Event loop ***
            if (!_eventLoopRunning)
            {
                EventLoop();
            }
        }

        private void WinHookApplicationContext_ThreadExit(object sender, EventArgs e)
        {
            _logger.Trace("Context Thread Exit called");
            _eventLoopRunning = false;

        }

        private void EventLoop()
        {
            _logger.Trace("Event loop started");
            _eventLoopRunning = true;
            // A sequence of loops serving external commands
            while (_eventLoopRunning)
            {
                // Serve requests to other threads
                switch (Command)
                {
                    case AgentServiceCommand.Pause: PauseWinHookListener(); break;
                    case AgentServiceCommand.Continue: ResumeWinHookListener(); break;
                    case AgentServiceCommand.Stop: StopWinHookListener(); break;
                    case AgentServiceCommand.Start: StartWinHookListener(); break;
                }
                Command = AgentServiceCommand.None;

                // Cool-off
                System.Threading.Thread.CurrentThread.Join(100);
            }
            // Well behaved thread ending
            _logger.Trace("Event loop stopped");
        }

        private void StartWinHookListener()
        {
            _logger.Trace("Starting Win Hook Listener");
            SystemListener.StartListeningToEvents(_winHookEventHandler);
        }

        private void StopWinHookListener()
        {

            _logger.Trace("Stopping Win Hook Listener");
            SystemListener.StopListeningToEvents();
            // ExitThread raises ThreadExit, which clears _eventLoopRunning, so the loop ends after
            // this pass.
            ExitThread();
        }

        private void PauseWinHookListener()
        {
            _logger.Trace("Pausing Win Hook Listener");
            SystemListener.PauseListeningToEvents();
        }

        private void ResumeWinHookListener()
        {
            _logger.Trace("Resuming Win Hook Listener");
            SystemListener.ResumeListeningToEvents();
        }
    }
}
