using System;
using System.IO;
using System.IO.Pipes;
using System.Security.Principal;
using System.Text;

namespace CalmeMex.NativeMessagingHost
{
    /// <summary>
    /// The browser extension's native messaging host (Chrome/Edge start it from the manifest the desktop agent registers): each message on
    /// standard input (a 32-bit length, then JSON) is answered on standard output, framed alike, with {"port":N}, the port of the agent's hub,
    /// which the agent gives on its pipe CalmeMex.NativeMessagingHost.&lt;SID, else user name&gt; for GetPort (a 4-byte int)
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var input = Console.OpenStandardInput();
            var output = Console.OpenStandardOutput();
            var length = new byte[4];

            while (ReadFully(input, length) && ReadFully(input, new byte[BitConverter.ToInt32(length, 0)]))
            {
                int port = GetPort();
                if (port == 0)
                    return; // no agent answered within a second
                var answer = Encoding.UTF8.GetBytes("{\"port\":" + port + "}");
                output.Write(BitConverter.GetBytes(answer.Length), 0, 4);
                output.Write(answer, 0, answer.Length);
                output.Flush();
            }
        }

        private static int GetPort()
        {
            try
            {
                using (var pipe = new NamedPipeClientStream(".", PipeName(), PipeDirection.InOut))
                {
                    pipe.Connect(1000);
                    var request = Encoding.UTF8.GetBytes("GetPort");
                    pipe.Write(request, 0, request.Length);
                    var port = new byte[4];
                    if (!ReadFully(pipe, port))
                        return 0;
                    return BitConverter.ToInt32(port, 0);
                }
            }
            catch (Exception e) when (e is TimeoutException || e is IOException || e is UnauthorizedAccessException)
            {
                return 0;
            }
        }

        // As the agent names it
        private static string PipeName()
        {
            try
            {
                var sid = WindowsIdentity.GetCurrent().User?.Value;
                if (!string.IsNullOrEmpty(sid))
                    return "CalmeMex.NativeMessagingHost." + sid;
            }
            catch
            {
            }
            return "CalmeMex.NativeMessagingHost." + Environment.UserName;
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            int read = 0, count;
            while (read < buffer.Length && (count = stream.Read(buffer, read, buffer.Length - read)) > 0)
                read += count;
            return read == buffer.Length;
        }
    }
}
