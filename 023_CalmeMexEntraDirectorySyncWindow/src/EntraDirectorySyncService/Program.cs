using System;
using System.Linq;
using System.ServiceProcess;

namespace CalmeMex.EntraDirectory.Sync.WindowsService
{
    internal static class Program
    {
        /// <summary>
        /// Runs the Entra directory sync as a service (the service control manager, or mono-service), or in the console when started by hand
        /// (interactively on Windows, or with --console)
        /// </summary>
        private static void Main(string[] args)
        {
            var service = new EntraDirectorySyncService();
            if (Environment.UserInteractive || args.Contains("--console"))
            {
                service.RunInConsole(args);
            }
            else
            {
                ServiceBase.Run(service);
            }
        }
    }
}
