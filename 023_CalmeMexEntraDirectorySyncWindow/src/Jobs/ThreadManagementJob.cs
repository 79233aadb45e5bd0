/*
 * Quartz job that keeps one background thread running the batch queue processor, starting a new
 * one whenever the stored thread is missing or has ended. StartMessageQueueListenerThread blocks
 * the job until the new thread has created its BatchQueueProcessor and stored it in
 * ServiceContext.Current. The hand-off goes through a ManualResetEventSlim that the thread sets
 * before it begins listening.
 */
using Quartz;
using System;
using System.Threading;
using System.Threading.Tasks;
using CalmeMex.EntraDirectory.Sync.WindowsService.Helpers;
using CalmeMex.Logging;

namespace CalmeMex.EntraDirectory.Sync.WindowsService.Jobs;

public class ThreadManagementJob : IJob, IDisposable
{
    private static readonly ILogger _logger = new EnhancedDesktopLogger();
    private ManualResetEventSlim _messageListenerStart;

    public async Task Execute(IJobExecutionContext context)
    {
        try
        {
            // A null thread makes ?. yield null and ?? supply true, so both a never-started thread
            // and a finished thread lead to a restart.
            if (!ServiceContext.Current.MessageQueueListenerThread?.IsAlive ?? true)
            {
                StartMessageQueueListenerThread();
            }
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Error Executing Thread Management Job");
        }
    }

    private void StartMessageQueueListenerThread()
    {
        _logger.Trace("Starting message queue listener thread");
        try
        {
            _messageListenerStart = new ManualResetEventSlim();
            ServiceContext.Current.MessageQueueListenerThread = 
                new Thread(MessageQueueListenerMain);
            ServiceContext.Current.MessageQueueListenerThread.Start();

            // Wait until the MessageQueueListenerWorkItem gets created
            _logger.Trace("Waiting for message queue listener thread to signal start");
            // Waits without a timeout. The listener thread sets the event on both its success and
            // failure paths, so this returns once creation has either succeeded or thrown.
            _messageListenerStart.Wait();
            _logger.Trace("Message queue listener thread start signal received");
            if (ServiceContext.Current.MessageQueueListenerWorkItem == null)
                _logger.Error("Message queue listener is null - cannot continue");
        }
        finally
        {
            _messageListenerStart?.Dispose();
        }
    }

    private void MessageQueueListenerMain()
    {
        _logger.Trace("Message queue listener thread started");

        var startSignalled = false;
        try
        {
            ServiceContext.Current.MessageQueueListenerWorkItem = new BatchQueueProcessor();
            startSignalled = true;
            _messageListenerStart.Set();
            ServiceContext.Current.MessageQueueListenerWorkItem.StartListening();
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Unexpected error in MessageQueueListener");
            if (!startSignalled)
                _messageListenerStart.Set();
        }

        _logger.Trace("Message queue listener thread exiting");
    }

    public void Dispose()
    {
        
    }
}
