/*
 * Extension methods that send a log entry, built from a message, an exception or both, to the
 * remote "Log" method through a ClientSide connection. Each call starts the invocation without
 * awaiting it and discards any exception thrown while starting it, so logging never interrupts the
 * caller.
 */
using System;
using CalmeMex.MethodsOverNamedPipe;
using CalmeMex.IE.SsoBho.Common;

namespace CalmeMex.IE.SsoBho
{
    public static class ClientSideExtensions
    {
        public static void Log(this ClientSide clientSide, LogLevel level, string message)
        {
            try
            {
                // The returned task is not awaited, so a failure that surfaces later in the send
                // is not seen here.
                clientSide.Invoke<LogArgument, object>("Log", new LogArgument(level, message)).ConfigureAwait(false);
            }
            catch { }
        }

        public static void Log(this ClientSide clientSide, LogLevel level, Exception exception)
        {
            try
            {
                clientSide.Invoke<LogArgument, object>("Log", new LogArgument(level, exception)).ConfigureAwait(false);
            }
            catch { }
        }

        public static void Log(this ClientSide clientSide, LogLevel level, Exception exception, string message)
        {
            try
            {
                clientSide.Invoke<LogArgument, object>("Log", new LogArgument(level, exception, message)).ConfigureAwait(false);
            }
            catch { }
        }
    }
}
