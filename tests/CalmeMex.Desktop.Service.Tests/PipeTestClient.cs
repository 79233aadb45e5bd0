using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using CalmeMex.Desktop.Service.NamedPipes;

namespace CalmeMex.Desktop.Service.Tests
{
    /// <summary>
    /// A client of NamedPipeWrapper's protocol, as the manager app is: it reads the name of its data pipe from the server's
    /// pipe, connects there, and then exchanges envelopes framed as a 4-byte big-endian length and a BinaryFormatter payload.
    /// </summary>
    internal sealed class PipeTestClient : IDisposable
    {
        private readonly NamedPipeClientStream _dataPipe;
        private readonly BlockingCollection<MessageEnvelope> _received = new BlockingCollection<MessageEnvelope>();
        private readonly object _writeLock = new object();

        /// <summary>Answers what the server sends; what it returns null for is queued for Receive</summary>
        public Func<MessageEnvelope, MessageEnvelope> Responder { get; set; }

        private PipeTestClient(NamedPipeClientStream dataPipe)
        {
            _dataPipe = dataPipe;
            new Thread(ReadLoop) { IsBackground = true }.Start();
        }

        public static PipeTestClient Connect(string pipeName, int timeoutMs)
        {
            string dataPipeName;
            using (var handshake = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous))
            {
                handshake.Connect(timeoutMs);
                dataPipeName = (string)ReadFrame(handshake);
            }

            var dataPipe = new NamedPipeClientStream(".", dataPipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
            dataPipe.Connect(timeoutMs);
            return new PipeTestClient(dataPipe);
        }

        public void Send(MessageEnvelope envelope)
        {
            byte[] data;
            using (var memoryStream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(memoryStream, envelope);
                data = memoryStream.ToArray();
            }
            var length = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(data.Length));
            lock (_writeLock)
            {
                _dataPipe.Write(length, 0, length.Length);
                _dataPipe.Write(data, 0, data.Length);
                _dataPipe.Flush();
            }
        }

        public MessageEnvelope Receive(int timeoutMs)
        {
            MessageEnvelope envelope;
            return _received.TryTake(out envelope, timeoutMs) ? envelope : null;
        }

        public void Dispose()
        {
            _dataPipe.Dispose();
        }

        private void ReadLoop()
        {
            try
            {
                object frame;
                while ((frame = ReadFrame(_dataPipe)) != null)
                {
                    var envelope = (MessageEnvelope)frame;
                    var reply = Responder?.Invoke(envelope);
                    if (reply != null)
                        Send(reply);
                    else
                        _received.Add(envelope);
                }
            }
            catch (Exception)
            {
                // Closed
            }
        }

        private static object ReadFrame(Stream stream)
        {
            var length = ReadExactly(stream, 4);
            if (length == null)
                return null;
            var data = ReadExactly(stream, IPAddress.NetworkToHostOrder(BitConverter.ToInt32(length, 0)));
            if (data == null)
                return null;
            using (var memoryStream = new MemoryStream(data))
                return new BinaryFormatter().Deserialize(memoryStream);
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            var offset = 0;
            while (offset < count)
            {
                var read = stream.Read(buffer, offset, count - offset);
                if (read == 0)
                    return null;
                offset += read;
            }
            return buffer;
        }
    }
}
