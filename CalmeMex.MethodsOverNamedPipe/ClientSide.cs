using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

namespace CalmeMex.MethodsOverNamedPipe
{
    /// <summary>
    /// The calling end of a named pipe: connects to the <see cref="PipeServer"/> of the same pipe name in the background,
    /// trying again until it is connected or stopped; invokes the server's methods and receives its notices.
    /// It does not reconnect once the server has gone: <see cref="ServerDisconnected"/> is raised and a new one is needed.
    /// </summary>
    public class ClientSide
    {
        private readonly string _pipeName;
        private readonly int _connectTimeoutMilliseconds;
        private readonly ManualResetEventSlim _ready = new ManualResetEventSlim(false);
        private readonly ConcurrentDictionary<int, Action<PipeMessage>> _pendingCalls = new ConcurrentDictionary<int, Action<PipeMessage>>();
        private readonly ConcurrentDictionary<string, Action<object>> _notices = new ConcurrentDictionary<string, Action<object>>();
        private readonly object _writeLock = new object();
        private NamedPipeClientStream _stream;
        private int _lastId;
        private volatile bool _stopped;
        private volatile bool _disconnected;

        /// <summary>The server has closed the pipe (not raised by <see cref="Stop"/>)</summary>
        public event EventHandler ServerDisconnected;

        /// <param name="pipeName">The server's pipe name</param>
        /// <param name="timeoutMilliseconds">How long each attempt to connect waits for the server</param>
        public ClientSide(string pipeName, uint timeoutMilliseconds)
        {
            _pipeName = pipeName;
            _connectTimeoutMilliseconds = (int)timeoutMilliseconds;
            new Thread(ConnectAndRead) { IsBackground = true, Name = "ClientSide " + pipeName }.Start();
        }

        /// <summary>Connected to the server</summary>
        public bool Ready => _ready.IsSet && !_stopped && !_disconnected;

        /// <returns>Whether the client got connected within the time</returns>
        public bool WaitUntilReady(TimeSpan timeout)
        {
            return _ready.Wait(timeout) && Ready;
        }

        /// <summary>
        /// Calls the server's method <paramref name="methodName"/> with <paramref name="argument"/>; the task ends with its result,
        /// or faults with what it threw, or when the client is not connected or the server goes away before answering. A call still
        /// waiting when the client is stopped, or made after, ends without a result (the type's default).
        /// </summary>
        public Task<TResult> Invoke<TArgument, TResult>(string methodName, TArgument argument)
        {
            var completion = new TaskCompletionSource<TResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            if (_stopped)
            {
                completion.SetResult(default(TResult));
                return completion.Task;
            }

            if (!Ready)
            {
                completion.SetException(new InvalidOperationException("Not connected to the pipe " + _pipeName + "."));
                return completion.Task;
            }

            var id = Interlocked.Increment(ref _lastId);
            _pendingCalls[id] = response =>
            {
                if (response == null && _stopped)
                    completion.TrySetResult(default(TResult));
                else if (response == null)
                    completion.TrySetException(new IOException("The pipe " + _pipeName + " closed before " + methodName + " answered."));
                else if (response.Exception != null)
                    completion.TrySetException(response.Exception);
                else
                    completion.TrySetResult(response.Value == null ? default(TResult) : (TResult)response.Value);
            };

            try
            {
                lock (_writeLock)
                {
                    PipeMessage.Write(_stream, new PipeMessage { Kind = PipeMessageKind.Invoke, Id = id, Name = methodName, Value = argument });
                }
            }
            catch (Exception e)
            {
                _pendingCalls.TryRemove(id, out _);
                if (_stopped)
                    completion.TrySetResult(default(TResult));
                else
                    completion.TrySetException(e);
            }

            return completion.Task;
        }

        /// <summary>Calls <paramref name="handler"/> (on a pool thread) each time the server sends the notice <paramref name="noticeName"/></summary>
        public void RegisterNotice<T>(string noticeName, Action<T> handler)
        {
            _notices[noticeName] = value => handler(value == null ? default(T) : (T)value);
        }

        public void UnregisterNotice(string noticeName)
        {
            _notices.TryRemove(noticeName, out _);
        }

        /// <summary>Closes the pipe; calls still waiting for an answer end without a result</summary>
        public void Stop()
        {
            _stopped = true;
            _ready.Set();
            _stream?.Dispose();
            FailPendingCalls();
        }

        private void ConnectAndRead()
        {
            while (!_stopped && _stream == null)
            {
                var stream = new NamedPipeClientStream(".", _pipeName, PipeDirection.InOut);
                try
                {
                    stream.Connect(_connectTimeoutMilliseconds);
                    _stream = stream;
                }
                catch (Exception e) when (e is TimeoutException || e is IOException)
                {
                    stream.Dispose();
                    if (!_stopped)
                        Thread.Sleep(100);
                }
            }

            if (_stopped)
            {
                _stream?.Dispose();
                return;
            }

            _ready.Set();
            try
            {
                PipeMessage message;
                while ((message = PipeMessage.Read(_stream)) != null)
                {
                    if (message.Kind == PipeMessageKind.Response)
                    {
                        if (_pendingCalls.TryRemove(message.Id, out var complete))
                            complete(message);
                    }
                    else if (message.Kind == PipeMessageKind.Notice)
                    {
                        var value = message.Value;
                        if (_notices.TryGetValue(message.Name, out var handler))
                            ThreadPool.QueueUserWorkItem(o => handler(value));
                    }
                }
            }
            catch (Exception)
            {
                // A broken or closed pipe ends the connection like a clean close
            }

            if (_stopped)
                return;

            _disconnected = true;
            _stream.Dispose();
            FailPendingCalls();
            ServerDisconnected?.Invoke(this, EventArgs.Empty);
        }

        private void FailPendingCalls()
        {
            foreach (var id in _pendingCalls.Keys)
            {
                if (_pendingCalls.TryRemove(id, out var complete))
                    complete(null);
            }
        }
    }
}
