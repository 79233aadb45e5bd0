// Stand-in for SyslogNet.Client.Transport (SyslogNet.Client is not served): sends serialised messages to a syslog server over UDP (RFC 5426) or TCP (RFC 6587 framing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using SyslogNet.Client.Serialization;

namespace SyslogNet.Client.Transport
{
    public interface ISyslogMessageSender : IDisposable
    {
        void Send(SyslogMessage message, ISyslogMessageSerializer serializer);
        void Send(IEnumerable<SyslogMessage> messages, ISyslogMessageSerializer serializer);
    }

    /// <summary>
    /// How messages are delimited on a TCP stream (RFC 6587)
    /// </summary>
    public enum MessageTransfer
    {
        OctetCounting,
        NonTransparentFraming
    }

    /// <summary>
    /// One datagram per message
    /// </summary>
    public class SyslogUdpSender : ISyslogMessageSender
    {
        private readonly UdpClient _udpClient;

        public SyslogUdpSender(string hostname, int port)
        {
            _udpClient = new UdpClient();
            _udpClient.Connect(hostname, port);
        }

        public void Send(SyslogMessage message, ISyslogMessageSerializer serializer)
        {
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(message, stream);
                byte[] datagram = stream.ToArray();
                _udpClient.Send(datagram, datagram.Length);
            }
        }

        public void Send(IEnumerable<SyslogMessage> messages, ISyslogMessageSerializer serializer)
        {
            foreach (SyslogMessage message in messages) Send(message, serializer);
        }

        public void Dispose() => _udpClient.Close();
    }

    /// <summary>
    /// A TCP connection opened on construction; messages framed by octet counting ("LEN ") or ended with LF
    /// </summary>
    public class SyslogTcpSender : ISyslogMessageSender
    {
        private readonly TcpClient _tcpClient;
        private readonly NetworkStream _stream;

        public SyslogTcpSender(string hostname, int port)
        {
            _tcpClient = new TcpClient();
            _tcpClient.Connect(hostname, port);
            _stream = _tcpClient.GetStream();
        }

        public MessageTransfer messageTransfer { get; set; } = MessageTransfer.OctetCounting;

        public void Send(SyslogMessage message, ISyslogMessageSerializer serializer)
        {
            Write(message, serializer);
            _stream.Flush();
        }

        public void Send(IEnumerable<SyslogMessage> messages, ISyslogMessageSerializer serializer)
        {
            foreach (SyslogMessage message in messages) Write(message, serializer);
            _stream.Flush();
        }

        private void Write(SyslogMessage message, ISyslogMessageSerializer serializer)
        {
            using (var buffer = new MemoryStream())
            {
                serializer.Serialize(message, buffer);
                byte[] frame = buffer.ToArray();
                if (messageTransfer == MessageTransfer.OctetCounting)
                {
                    byte[] length = Encoding.ASCII.GetBytes(frame.Length + " ");
                    _stream.Write(length, 0, length.Length);
                    _stream.Write(frame, 0, frame.Length);
                }
                else
                {
                    _stream.Write(frame, 0, frame.Length);
                    _stream.WriteByte((byte)'\n');
                }
            }
        }

        public void Dispose()
        {
            _stream.Dispose();
            _tcpClient.Close();
        }
    }
}
