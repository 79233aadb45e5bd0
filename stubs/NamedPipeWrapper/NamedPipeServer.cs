// Stand-in for NamedPipeWrapper's NamedPipeServer<TReadWrite> (the package is not served by NuGet), with the package's
// protocol over byte-mode pipes: a client connects to the pipe named by the server, reads the name of a data pipe of
// its own ("<name>_<n>") and connects to that; messages then go both ways as PipeFrames.
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Threading;

namespace NamedPipeWrapper
{
    public class NamedPipeServer<TReadWrite> where TReadWrite : class
    {
        private readonly string _pipeName;
        private readonly List<NamedPipeConnection<TReadWrite, TReadWrite>> _connections = new List<NamedPipeConnection<TReadWrite, TReadWrite>>();
        private int _nextPipeId;
        private volatile bool _shouldKeepRunning;

        public event ConnectionEventHandler<TReadWrite, TReadWrite> ClientConnected;
        public event ConnectionEventHandler<TReadWrite, TReadWrite> ClientDisconnected;
        public event ConnectionMessageEventHandler<TReadWrite, TReadWrite> ClientMessage;
        public event PipeExceptionEventHandler Error;

        public NamedPipeServer(string pipeName)
        {
            _pipeName = pipeName;
        }

        /// <summary>Begins listening for clients on a background thread</summary>
        public void Start()
        {
            _shouldKeepRunning = true;
            new Thread(Listen) { IsBackground = true, Name = "NamedPipeServer " + _pipeName }.Start();
        }

        /// <summary>Sends a message to every connected client</summary>
        public void PushMessage(TReadWrite message)
        {
            lock (_connections)
            {
                foreach (var connection in _connections)
                    connection.PushMessage(message);
            }
        }

        /// <summary>Closes every client's connection and stops listening</summary>
        public void Stop()
        {
            _shouldKeepRunning = false;

            List<NamedPipeConnection<TReadWrite, TReadWrite>> connections;
            lock (_connections)
                connections = new List<NamedPipeConnection<TReadWrite, TReadWrite>>(_connections);
            foreach (var connection in connections)
                connection.Close();

            // Wake the listener, which waits for a client on the handshake pipe
            try
            {
                using (var dummyClient = new NamedPipeClientStream(".", _pipeName, PipeDirection.InOut, PipeOptions.Asynchronous))
                    dummyClient.Connect(500);
            }
            catch (Exception)
            {
                // Nobody listening
            }
        }

        private void Listen()
        {
            while (_shouldKeepRunning)
                WaitForConnection();
        }

        private void WaitForConnection()
        {
            NamedPipeServerStream handshakePipe = null;
            NamedPipeServerStream dataPipe = null;
            try
            {
                handshakePipe = CreatePipe(_pipeName);
                handshakePipe.WaitForConnection();
                if (!_shouldKeepRunning)
                    return;

                // Send the client the name of its data pipe, and wait for it there
                var connectionPipeName = string.Format("{0}_{1}", _pipeName, ++_nextPipeId);
                dataPipe = CreatePipe(connectionPipeName);
                PipeFrames.Write(handshakePipe, connectionPipeName);
                handshakePipe.Dispose();
                handshakePipe = null;
                dataPipe.WaitForConnection();

                var connection = new NamedPipeConnection<TReadWrite, TReadWrite>(dataPipe);
                dataPipe = null;
                connection.ReceiveMessage += (c, message) => ClientMessage?.Invoke(c, message);
                connection.Disconnected += OnClientDisconnected;
                connection.Error += exception => Error?.Invoke(exception);
                lock (_connections)
                    _connections.Add(connection);
                connection.Open();

                ClientConnected?.Invoke(connection);
            }
            catch (Exception exception)
            {
                dataPipe?.Dispose();
                if (_shouldKeepRunning)
                    Error?.Invoke(exception);
            }
            finally
            {
                handshakePipe?.Dispose();
            }
        }

        private void OnClientDisconnected(NamedPipeConnection<TReadWrite, TReadWrite> connection)
        {
            lock (_connections)
                _connections.Remove(connection);
            ClientDisconnected?.Invoke(connection);
        }

        private static NamedPipeServerStream CreatePipe(string pipeName)
        {
            return new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        }
    }
}
