// Stand-in for SyslogNet.Client.Serialization (SyslogNet.Client is not served): writes a message in the RFC 5424 format.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace SyslogNet.Client.Serialization
{
    public interface ISyslogMessageSerializer
    {
        void Serialize(SyslogMessage message, Stream stream);
    }

    /// <summary>
    /// HEADER (PRI VERSION TIMESTAMP HOSTNAME APP-NAME PROCID MSGID), STRUCTURED-DATA (none: "-"), then MSG as BOM + UTF-8
    /// </summary>
    public class SyslogRfc5424MessageSerializer : ISyslogMessageSerializer
    {
        private const string NilValue = "-";

        public void Serialize(SyslogMessage message, Stream stream)
        {
            int priority = (int)message.Facility * 8 + (int)message.Severity;
            string timestamp = message.DateTimeOffset?.ToString("yyyy-MM-dd'T'HH:mm:ss.ffffffzzz", CultureInfo.InvariantCulture);

            string header = $"<{priority}>{message.Version} {Field(timestamp, int.MaxValue)} {Field(message.HostName, 255)} {Field(message.AppName, 48)} {Field(message.ProcId, 128)} {Field(message.MsgId, 32)} {NilValue}";
            Write(stream, Encoding.ASCII.GetBytes(header));

            if (!string.IsNullOrEmpty(message.Message))
            {
                Write(stream, Encoding.ASCII.GetBytes(" "));
                Write(stream, Encoding.UTF8.GetPreamble());
                Write(stream, new UTF8Encoding(false).GetBytes(message.Message));
            }
        }

        /// <summary>
        /// A header field: printable US-ASCII without spaces, cut to its RFC 5424 length, or the NILVALUE
        /// </summary>
        private static string Field(string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value)) return NilValue;
            string printable = new string(value.Where(c => c > 32 && c < 127).ToArray());
            if (printable.Length == 0) return NilValue;
            return printable.Length > maxLength ? printable.Substring(0, maxLength) : printable;
        }

        private static void Write(Stream stream, byte[] bytes) => stream.Write(bytes, 0, bytes.Length);
    }
}
