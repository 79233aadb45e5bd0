using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace CalmeMex.MethodsOverNamedPipe
{
    public enum PipeMessageKind
    {
        /// <summary>A client calls a method of the server</summary>
        Invoke,
        /// <summary>The server answers an <see cref="Invoke"/> with the same <see cref="PipeMessage.Id"/></summary>
        Response,
        /// <summary>The server tells every client something</summary>
        Notice
    }

    /// <summary>
    /// One message over the pipe: binary-serialized, sent length-prefixed (byte-mode pipes); read back only into the types that <see cref="PipeTypesBinder"/> lets through
    /// </summary>
    [Serializable]
    public class PipeMessage
    {
        public PipeMessageKind Kind { get; set; }

        /// <summary>Pairs a response with its call</summary>
        public int Id { get; set; }

        /// <summary>The method or notice name</summary>
        public string Name { get; set; }

        /// <summary>The argument of a call or notice, or the result of a call</summary>
        public object Value { get; set; }

        /// <summary>What the server's method threw, in a response</summary>
        public Exception Exception { get; set; }

        internal static void Write(Stream stream, PipeMessage message)
        {
            byte[] body;
            using (var buffer = new MemoryStream())
            {
                new BinaryFormatter().Serialize(buffer, message);
                body = buffer.ToArray();
            }

            var frame = new byte[4 + body.Length];
            BitConverter.GetBytes(body.Length).CopyTo(frame, 0);
            body.CopyTo(frame, 4);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        /// <returns>The next message, or null when the other end has closed the pipe</returns>
        internal static PipeMessage Read(Stream stream)
        {
            var length = ReadExactly(stream, 4);
            if (length == null)
                return null;

            var body = ReadExactly(stream, BitConverter.ToInt32(length, 0));
            if (body == null)
                return null;

            using (var buffer = new MemoryStream(body))
            {
                return (PipeMessage)new BinaryFormatter { Binder = new PipeTypesBinder() }.Deserialize(buffer);
            }
        }

        /// <summary>
        /// Builds only the types that calls, notices and their errors carry: the project's own, plain values, URIs, lists and exceptions
        /// </summary>
        private sealed class PipeTypesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType(typeName + ", " + assemblyName, true);
                var element = type.IsArray ? type.GetElementType() : type;
                if (element.Assembly.GetName().Name.StartsWith("CalmeMex.") || element.IsPrimitive || element.IsEnum || element == typeof(string) || element == typeof(Uri)
                    || typeof(Exception).IsAssignableFrom(element) || (element.IsGenericType && element.GetGenericTypeDefinition() == typeof(List<>)))
                    return type;

                throw new SerializationException("A message over the pipe may not hold a " + type + ".");
            }
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var bytes = new byte[count];
            var read = 0;
            while (read < count)
            {
                var n = stream.Read(bytes, read, count - read);
                if (n == 0)
                    return null;
                read += n;
            }

            return bytes;
        }
    }
}
