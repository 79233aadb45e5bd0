using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.Logging;
using CalmeMex.Windows.Native;
using Quartz;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Jobs
{
    /// <summary>
    /// Quartz job that starts the message queue listener thread, and the domain listener thread
    /// when domain monitoring is enabled, whenever it finds that thread missing or no longer alive.
    /// </summary>
    public class ThreadManagementJob : IJob, IDisposable
    {
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        private ManualResetEventSlim _messageListenerStart;
        private ManualResetEventSlim _domainListenerStart;

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                // A null thread counts as not alive, so the first run always starts the listener.
                if (!(ServiceContext.Current.MessageQueueListenerThread?.IsAlive ?? false))
                {
                    StartMessageQueueListenerThread();
                }

                // With EnableDomainMonitor off, no domain thread is started, and one that is
                // already running is left alone.
                if (ServiceContext.Current.AdcSettings.EnableDomainMonitor)
                {
                    if (!(ServiceContext.Current.DomainListenerThread?.IsAlive ?? false))
                    {
                        StartDomainListenerThread();
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are only logged, so a later scheduled run repeats the alive checks and
                // tries again.
                _logger.Error(e, "Error Executing Thread Management Job");
            }
        }

        private void StartMessageQueueListenerThread()
        {
            _logger.Trace($"Starting message queue listener thread");
           
            // The event only exists for the start-up handshake. The worker sets it both on success
            // and on failure, so the Wait below cannot hang on a constructor exception.
            using (_messageListenerStart = new ManualResetEventSlim())
            {
                //create the thread
                ServiceContext.Current.MessageQueueListenerThread = new Thread(MessageQueueListenerMain);
                //start the thread
                ServiceContext.Current.MessageQueueListenerThread.Start();
                
                
                _logger.Trace($"Waiting for message queue listener thread to signal start");
                _messageListenerStart.Wait();   //wait for the worker object to be created
                _logger.Trace($"Message queue listener thread start signal received");
                //make sure the worker created
                if (ServiceContext.Current.MessageQueueListenerWorkItem == null)
                {
                    // The worker thread exits right after signalling a failure, so a later run
                    // finds it not alive and retries.
                    _logger.Error($"Message queue listener is null - cannot continue");
                }
            }
        }
        
        /// <summary>
        /// Thread body. It assigns the work item, releases the starter, then blocks in
        /// StartListening until that returns or throws.
        /// </summary>
        private void MessageQueueListenerMain()
        {
            _logger.Trace($"Message queue listener thread started");
            bool signalled = false;
            try
            {
                //create the message queue listener
                ServiceContext.Current.MessageQueueListenerWorkItem = new BatchQueueProcessor();

                //signal to the starting thread that the listener has been allocated
                _messageListenerStart.Set();
                // The starter disposes the event as soon as it is released. Setting it again from
                // the catch would throw ObjectDisposedException, so this flag prevents a second
                // Set.
                signalled = true;
                //run the dispatch loop on this thread
                ServiceContext.Current.MessageQueueListenerWorkItem.StartListening();
            }
            //log unhandled exceptions
            catch (Exception e)
            {
                _logger.Error(e, "Unexpected error in MessageQueueListener");
                if (!signalled)
                {
                    // Without this Set, the starter would wait forever when construction throws.
                    _messageListenerStart.Set();
                }
            }
            // Once this method returns the thread is no longer alive, which is what lets the next
            // job run restart it.
            _logger.Trace($"Message queue listener thread exiting");
        }

        /// <summary>
        /// Uses the same handshake as the message queue listener.
        /// </summary>
        private void StartDomainListenerThread()
        {
            _logger.Trace($"Starting domain listener thread");
   
            using (_domainListenerStart = new ManualResetEventSlim())
            {
                //create the thread
                ServiceContext.Current.DomainListenerThread = new Thread(DomainListenerMain);
                //start the thread
                ServiceContext.Current.DomainListenerThread.Start();
                
                _logger.Trace($"Waiting for domain listener thread to signal start");
                _domainListenerStart.Wait();   //wait for the worker object to be created
                _logger.Trace($"Domain listener thread start signal received");
                //make sure the worker created
                if (ServiceContext.Current.DomainListener == null)
                {
                    _logger.Error($"Domain listener is null - cannot continue");
                }
            }
        }

        private void DomainListenerMain()
        {
            _logger.Trace($"Domain listener thread started");
            bool signalled = false;
            try
            {
                //create the domain listener
                ServiceContext.Current.DomainListener = new DomainChangeWorkItem();

                //signal to the starting thread that the listener has been allocated
                _domainListenerStart.Set();
                // Prevents a second Set on the event, which the starter has already disposed.
                signalled = true;
                //run the dispatch loop on this thread
                ServiceContext.Current.DomainListener.StartListening();
            }
            //log unhandled exceptions
            catch (Exception e)
            {
                _logger.Error(e, "Unexpected error in DomainListener");
                if (!signalled)
                {
                    // Releases the starter when construction failed, so it does not wait forever.
                    _domainListenerStart.Set();
                }
            }
            _logger.Trace($"Domain listener thread exiting");
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _domainListenerStart?.Dispose();
                    // not the domain listener: Quartz disposes the job after each run, and the listener outlives it (OnStop stops it)
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
