// Stand-in for the framing of the NamedPipeWrapper package (not served by NuGet): every object goes over a byte-mode
// pipe as a 4-byte big-endian length followed by the object serialized with BinaryFormatter.
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;

namespace NamedPipeWrapper
{
    internal static class PipeFrames
    {
        /// <summary>Reads one object; null when the other end has closed the pipe.</summary>
        public static object Read(Stream stream)
        {
            var lengthBytes = ReadExactly(stream, sizeof(int));
            if (lengthBytes == null)
                return null;

            var length = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(lengthBytes, 0));
            var data = ReadExactly(stream, length);
            if (data == null)
                return null;

            using (var memoryStream = new MemoryStream(data))
                return new BinaryFormatter().Deserialize(memoryStream);
        }

        public static void Write(Stream stream, object value)
        {
            byte[] data;
            using (var memoryStream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(memoryStream, value);
                data = memoryStream.ToArray();
            }

            var lengthBytes = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(data.Length));
            stream.Write(lengthBytes, 0, lengthBytes.Length);
            stream.Write(data, 0, data.Length);
            stream.Flush();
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
