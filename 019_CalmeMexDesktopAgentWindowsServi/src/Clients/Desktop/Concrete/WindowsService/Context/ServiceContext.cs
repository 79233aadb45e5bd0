/*
 * Holds one shared ServiceContext, built lazily on the first read of Current. Its constructor
 * opens a ServerMessenger pipe server whose name ends with the account name from
 * Environment.UserName. Disposing the context shuts that messenger down.
 */
using System;

using CalmeMex.DesktopAgent.WindowsService.ManagerComms;
using CalmeMex.Logging;

namespace CalmeMex.DesktopAgent.WindowsService.Context
{
    public class ServiceContext : IDisposable
    {
        public static ServiceContext Current => _singletonInstance.Value;

        bool disposedValue;

        static readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        /// Lazy defers construction, so the pipe server only starts when Current is first read, and
        /// by default it builds a single instance even when first reads happen at once.
        /// </summary>
        static readonly Lazy<ServiceContext> _singletonInstance = new Lazy<ServiceContext>(() => new ServiceContext());

        public ServerMessenger Messenger { get; set; }

        public ServiceContext()
        {
            var userName = Environment.UserName;
            Messenger = new ServerMessenger(userName);
        }




        public void Initialise()
        {


        }


        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose call do nothing, so the messenger is released only
            // once.
            if (!disposedValue)
            {
                if (disposing)
                {
                    Messenger?.Dispose();
               }

                Messenger = null;
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
