// Stand-in for NamedPipeWrapper's NamedPipeClient<TReadWrite> (the package is not served by NuGet): it connects to a
// NamedPipeServer's pipe, reads the name of its data pipe there and exchanges messages on that pipe as a NamedPipeConnection.
using System.IO.Pipes;
using System.Threading;

namespace NamedPipeWrapper
{
    public class NamedPipeClient<TReadWrite> where TReadWrite : class
    {
        private readonly string _pipeName;
        private readonly ManualResetEventSlim _connected = new ManualResetEventSlim();
        private NamedPipeConnection<TReadWrite, TReadWrite> _connection;

        public event ConnectionMessageEventHandler<TReadWrite, TReadWrite> ServerMessage;

        public NamedPipeClient(string pipeName)
        {
            _pipeName = pipeName;
        }

        /// <summary>Connects to the server on a background thread</summary>
        public void Start()
        {
            new Thread(Connect) { IsBackground = true, Name = "NamedPipeClient " + _pipeName }.Start();
        }

        public void WaitForConnection(int millisecondsTimeout)
        {
            _connected.Wait(millisecondsTimeout);
        }

        public void PushMessage(TReadWrite message)
        {
            _connection?.PushMessage(message);
        }

        public void Stop()
        {
            _connection?.Close();
        }

        private void Connect()
        {
            string dataPipeName;
            using (var handshakePipe = new NamedPipeClientStream(".", _pipeName, PipeDirection.InOut, PipeOptions.Asynchronous))
            {
                handshakePipe.Connect();
                dataPipeName = (string)PipeFrames.Read(handshakePipe);
            }

            var dataPipe = new NamedPipeClientStream(".", dataPipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
            dataPipe.Connect();
            _connection = new NamedPipeConnection<TReadWrite, TReadWrite>(dataPipe);
            _connection.ReceiveMessage += (connection, message) => ServerMessage?.Invoke(connection, message);
            _connection.Open();
            _connected.Set();
        }
    }
}
