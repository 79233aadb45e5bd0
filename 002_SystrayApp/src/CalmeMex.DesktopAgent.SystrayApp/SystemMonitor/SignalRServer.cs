using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CalmeMex.Logging;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;

namespace CalmeMex.DesktopAgent.SystrayApp.SystemMonitor
{
    /// <summary>
    /// Serves BrowserExtensionHub to the browser extension at http://127.0.0.1:PORT/signalr (ASP.NET Core SignalR on Kestrel, browser extension origins only).
    /// The port is kept in HKCU\Software\CalmeMex\SignalRPort, where the native messaging host learns it (GetPort): the stored port
    /// when it is free, else the first free one from 49153 on.
    /// </summary>
    public static class SignalRServer
    {
        public const string HubPath = "/signalr";
        private const string RegistryKeyPath = @"Software\CalmeMex";
        private const string RegistryValueName = "SignalRPort";
        private const int FirstPort = 49153;
        private const int PortsToTry = 100;

        private static readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();
        private static readonly object Lock = new object();
        private static IWebHost _host;
        private static DateTime? _startedAt;
        private static string _lastError;

        public static int Port { get; private set; }

        public static string ServerUrl => Port == 0 ? null : $"http://127.0.0.1:{Port}{HubPath}";

        /// <summary>
        /// Starts serving the hub, unless it is served already; false when no port could be bound
        /// </summary>
        public static bool Start()
        {
            lock (Lock)
            {
                if (_host != null)
                    return true;

                int storedPort = ReadStoredPort();
                foreach (int port in CandidatePorts(storedPort))
                {
                    var host = new WebHostBuilder()
                        .UseKestrel(options => options.Listen(IPAddress.Loopback, port))
                        .ConfigureServices(services =>
                        {
                            services.AddCors();
                            services.AddSignalR();
                        })
                        .Configure(app =>
                        {
                            app.Use((context, next) =>
                            {
                                string origin = context.Request.Headers["Origin"];
                                if (string.IsNullOrEmpty(origin) || IsExtensionOrigin(origin))
                                    return next();
                                context.Response.StatusCode = (int)HttpStatusCode.Forbidden;
                                return Task.CompletedTask;
                            });
                            app.UseCors(policy => policy.SetIsOriginAllowed(IsExtensionOrigin).AllowAnyHeader().AllowAnyMethod().AllowCredentials());
                            app.UseSignalR(routes => routes.MapHub<BrowserExtensionHub>(HubPath));
                        })
                        .Build();
                    try
                    {
                        host.Start();
                    }
                    catch (Exception error)
                    {
                        host.Dispose();
                        _lastError = $"Port {port}: {error.GetBaseException().Message}";
                        _logger.Debug($"SignalR server could not listen on port {port}: {error.GetBaseException().Message}");
                        continue;
                    }

                    _host = host;
                    Port = port;
                    _startedAt = DateTime.Now;
                    _lastError = null;
                    if (port != storedPort)
                        StorePort(port);

                    _logger.Info($"SignalR server listening on {ServerUrl}");
                    return true;
                }

                _logger.Error($"SignalR server could not start: {_lastError}");
                return false;
            }
        }

        public static async Task Stop()
        {
            IWebHost host;
            lock (Lock)
            {
                host = _host;
                _host = null;
                _startedAt = null;
            }

            if (host is null)
                return;

            try
            {
                await host.StopAsync(TimeSpan.FromSeconds(5)).ConfigureAwait(false);
            }
            finally
            {
                host.Dispose();
                _logger.Info("SignalR server stopped.");
            }
        }

        /// <summary>
        /// Whether the hub's port answers; when not, the server is restarted and checked again
        /// </summary>
        public static async Task<bool> EnsureRunning()
        {
            if (_host != null && await PortAnswers(Port).ConfigureAwait(false))
                return true;

            _logger.Warn("SignalR server is not answering; restarting it.");
            await Stop().ConfigureAwait(false);
            return Start() && await PortAnswers(Port).ConfigureAwait(false);
        }

        public static string GetDiagnostics()
        {
            var diagnostics = new StringBuilder("SignalR server diagnostics:");
            diagnostics.Append($" running={_host != null}");
            diagnostics.Append($", url={ServerUrl ?? "none"}");
            diagnostics.Append($", started={(_startedAt.HasValue ? _startedAt.Value.ToString("u") : "never")}");
            diagnostics.Append($", registry port={ReadStoredPort()}");
            diagnostics.Append($", last error={_lastError ?? "none"}");
            return diagnostics.ToString();
        }

        private static async Task<bool> PortAnswers(int port)
        {
            using (var client = new TcpClient())
            {
                try
                {
                    var connect = client.ConnectAsync(IPAddress.Loopback, port);
                    return await Task.WhenAny(connect, Task.Delay(TimeSpan.FromSeconds(5))).ConfigureAwait(false) == connect
                           && connect.Status == TaskStatus.RanToCompletion;
                }
                catch (SocketException)
                {
                    return false;
                }
            }
        }

        internal static bool IsExtensionOrigin(string origin)
        {
            return Uri.TryCreate(origin, UriKind.Absolute, out Uri uri)
                   && (uri.Scheme == "chrome-extension" || uri.Scheme == "moz-extension"
                       || uri.Scheme == "extension" || uri.Scheme == "safari-web-extension");
        }

        private static System.Collections.Generic.IEnumerable<int> CandidatePorts(int storedPort)
        {
            if (storedPort > 0)
                yield return storedPort;

            for (int port = FirstPort; port < FirstPort + PortsToTry; port++)
            {
                if (port != storedPort)
                    yield return port;
            }
        }

        private static int ReadStoredPort()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath))
                {
                    return int.TryParse(key?.GetValue(RegistryValueName)?.ToString(), out int port) ? port : 0;
                }
            }
            catch (Exception error)
            {
                _logger.Warn(error, "Could not read the SignalR port from the registry");
                return 0;
            }
        }

        private static void StorePort(int port)
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(RegistryKeyPath))
                {
                    key.SetValue(RegistryValueName, port, RegistryValueKind.DWord);
                }
            }
            catch (Exception error)
            {
                _logger.Error(error, "Could not store the SignalR port in the registry");
            }
        }
    }
}
