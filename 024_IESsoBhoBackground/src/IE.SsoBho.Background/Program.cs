using System;
using System.Threading;
using CalmeMex.IE.SsoBho.Background.Properties;
using CalmeMex.IE.SsoBho.Common;
using CalmeMex.Logging;
using CalmeMex.MethodsOverNamedPipe;

namespace CalmeMex.IE.SsoBho.Background
{
    public static class Program
    {
        /// <summary>
        /// The per-user background of the IE plug-in: one per user, answering the plug-ins on <see cref="Definitions.PipeName"/>
        /// until the process is ended.
        /// </summary>
        public static void Main()
        {
            ProtectedModeLogger.LogLevel = Settings.Default.LogLevel;
            ProtectedModeLogger.LogFile = Definitions.BackgroundProcessName + ".log";
            var logger = new ProtectedModeLogger(typeof(Program));

            // One background per user: another one already answers on the pipe
            var otherBackground = new ClientSide(Definitions.PipeName, 500);
            var alreadyRunning = otherBackground.WaitUntilReady(TimeSpan.FromSeconds(1));
            otherBackground.Stop();
            if (alreadyRunning)
            {
                logger.Info("Another background process is running.");
                return;
            }

            var server = new PipeServer(Definitions.PipeName);
            var serverSide = new BackgroundServerSide(server);
            serverSide.Background.LoadBlacklist();
            server.Start();
            logger.Info("Answering the plug-ins on " + Definitions.PipeName + ".");

            try
            {
                serverSide.Background.AttemptAutomaticLogin(true).Wait();
            }
            catch (Exception e)
            {
                logger.Error(e, "The automatic login failed.");
            }

            Thread.Sleep(Timeout.Infinite);
        }
    }
}
