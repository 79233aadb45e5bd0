// Stand-in for NamedPipeWrapper's NamedPipeConnection<TRead, TWrite> (the package is not served by NuGet): one client's
// data pipe, read on one thread and written from a queue on another, as the package does.
using System;
using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Threading;

namespace NamedPipeWrapper
{
    public delegate void ConnectionEventHandler<TRead, TWrite>(NamedPipeConnection<TRead, TWrite> connection)
        where TRead : class where TWrite : class;

    public delegate void ConnectionMessageEventHandler<TRead, TWrite>(NamedPipeConnection<TRead, TWrite> connection, TRead message)
        where TRead : class where TWrite : class;

    public delegate void PipeExceptionEventHandler(Exception exception);

    public class NamedPipeConnection<TRead, TWrite> where TRead : class where TWrite : class
    {
        private static int _lastId;

        private readonly PipeStream _stream;
        private readonly BlockingCollection<TWrite> _writeQueue = new BlockingCollection<TWrite>();
        private int _closed;

        /// <summary>The connection's unique number within the process</summary>
        public readonly int Id;

        internal event ConnectionEventHandler<TRead, TWrite> Disconnected;
        internal event ConnectionMessageEventHandler<TRead, TWrite> ReceiveMessage;
        internal event PipeExceptionEventHandler Error;

        internal NamedPipeConnection(PipeStream stream)
        {
            Id = Interlocked.Increment(ref _lastId);
            _stream = stream;
        }

        internal void Open()
        {
            new Thread(ReadPipe) { IsBackground = true, Name = "NamedPipeConnection reader " + Id }.Start();
            new Thread(WritePipe) { IsBackground = true, Name = "NamedPipeConnection writer " + Id }.Start();
        }

        internal void PushMessage(TWrite message)
        {
            try
            {
                _writeQueue.Add(message);
            }
            catch (InvalidOperationException)
            {
                // Closed: the message has nowhere to go
            }
        }

        internal void Close()
        {
            if (Interlocked.Exchange(ref _closed, 1) == 1)
                return;

            _writeQueue.CompleteAdding();
            _stream.Dispose();
            Disconnected?.Invoke(this);
        }

        private void ReadPipe()
        {
            try
            {
                while (true)
                {
                    var message = PipeFrames.Read(_stream);
                    if (message == null)
                        break;
                    ReceiveMessage?.Invoke(this, (TRead)message);
                }
            }
            catch (Exception exception)
            {
                if (Volatile.Read(ref _closed) == 0)
                    Error?.Invoke(exception);
            }
            Close();
        }

        private void WritePipe()
        {
            try
            {
                foreach (var message in _writeQueue.GetConsumingEnumerable())
                    PipeFrames.Write(_stream, message);
            }
            catch (Exception exception)
            {
                if (Volatile.Read(ref _closed) == 0)
                    Error?.Invoke(exception);
                Close();
            }
        }
    }
}
