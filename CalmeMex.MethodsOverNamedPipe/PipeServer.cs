using System;
using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

namespace CalmeMex.MethodsOverNamedPipe
{
    /// <summary>
    /// The answering end of a named pipe: accepts any number of <see cref="ClientSide"/>s, runs the methods they invoke
    /// (registered by name) and sends notices to all of them.
    /// </summary>
    public class PipeServer : IDisposable
    {
        private readonly string _pipeName;
        private readonly ConcurrentDictionary<string, Func<object, object>> _methods = new ConcurrentDictionary<string, Func<object, object>>();
        private readonly ConcurrentDictionary<Connection, bool> _connections = new ConcurrentDictionary<Connection, bool>();
        private Thread _listener;
        private volatile bool _stopped;

        public PipeServer(string pipeName)
        {
            _pipeName = pipeName;
        }

        /// <summary>Lets clients invoke <paramref name="method"/> as <paramref name="methodName"/></summary>
        public void Register<TArgument, TResult>(string methodName, Func<TArgument, TResult> method)
        {
            _methods[methodName] = argument => method(argument == null ? default(TArgument) : (TArgument)argument);
        }

        /// <summary>Starts accepting clients</summary>
        public void Start()
        {
            _listener = new Thread(Listen) { IsBackground = true, Name = "PipeServer " + _pipeName };
            _listener.Start();
        }

        /// <summary>Sends the notice <paramref name="noticeName"/> with <paramref name="argument"/> to every connected client</summary>
        public void Notify(string noticeName, object argument)
        {
            foreach (var connection in _connections.Keys)
            {
                connection.Send(new PipeMessage { Kind = PipeMessageKind.Notice, Name = noticeName, Value = argument });
            }
        }

        /// <summary>Stops accepting clients and closes the pipes of those connected</summary>
        public void Stop()
        {
            if (_stopped)
                return;

            _stopped = true;
            if (_listener != null)
            {
                // Wake the listener, which waits for a client
                try
                {
                    using (var wake = new NamedPipeClientStream(".", _pipeName, PipeDirection.InOut))
                    {
                        wake.Connect(1000);
                    }
                }
                catch (Exception)
                {
                    // Nobody listening any more
                }

                _listener.Join(TimeSpan.FromSeconds(5));
            }

            foreach (var connection in _connections.Keys)
            {
                connection.Close();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void Listen()
        {
            while (!_stopped)
            {
                var stream = new NamedPipeServerStream(_pipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte);
                try
                {
                    stream.WaitForConnection();
                }
                catch (Exception)
                {
                    stream.Dispose();
                    continue;
                }

                if (_stopped)
                {
                    stream.Dispose();
                    break;
                }

                var connection = new Connection(this, stream);
                _connections[connection] = true;
                new Thread(connection.Read) { IsBackground = true, Name = "PipeServer " + _pipeName + " client" }.Start();
            }
        }

        private PipeMessage Answer(PipeMessage call)
        {
            var response = new PipeMessage { Kind = PipeMessageKind.Response, Id = call.Id, Name = call.Name };
            if (_methods.TryGetValue(call.Name, out var method))
            {
                try
                {
                    response.Value = method(call.Value);
                }
                catch (Exception e)
                {
                    response.Exception = e;
                }
            }
            else
            {
                response.Exception = new MissingMethodException("The pipe " + _pipeName + " has no method " + call.Name + ".");
            }

            return response;
        }

        private sealed class Connection
        {
            private readonly PipeServer _server;
            private readonly NamedPipeServerStream _stream;
            private readonly object _writeLock = new object();

            public Connection(PipeServer server, NamedPipeServerStream stream)
            {
                _server = server;
                _stream = stream;
            }

            public void Read()
            {
                try
                {
                    PipeMessage message;
                    while ((message = PipeMessage.Read(_stream)) != null)
                    {
                        if (message.Kind == PipeMessageKind.Invoke)
                        {
                            var call = message;
                            Task.Run(() => Send(_server.Answer(call)));
                        }
                    }
                }
                catch (Exception)
                {
                    // A broken pipe ends the connection like a clean close
                }

                Close();
            }

            public void Send(PipeMessage message)
            {
                try
                {
                    lock (_writeLock)
                    {
                        PipeMessage.Write(_stream, message);
                    }
                }
                catch (System.Runtime.Serialization.SerializationException e) when (message.Kind == PipeMessageKind.Response && !(message.Exception is System.Runtime.Serialization.SerializationException))
                {
                    // Nothing was written: the caller gets why instead of the result
                    Send(new PipeMessage { Kind = PipeMessageKind.Response, Id = message.Id, Name = message.Name, Exception = new System.Runtime.Serialization.SerializationException(e.Message) });
                }
                catch (Exception e) when (!(e is System.Runtime.Serialization.SerializationException))
                {
                    Close();
                }
            }

            public void Close()
            {
                _server._connections.TryRemove(this, out _);
                _stream.Dispose();
            }
        }
    }
}
