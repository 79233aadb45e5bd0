using Microsoft.Win32;
using CalmeMex.Logging;
using CalmeMex.DesktopAgent.SystrayApp.Controls;
using CalmeMex.DesktopAgent.SystrayApp.SystemMonitor;
using CalmeMex.Windows.Native;
using System.Net;
using System.Text;
using System.IO.Pipes;
using System.Security.Principal;
using System.Windows.Forms;
using Quartz.Impl;
using Quartz;
using CalmeMex.DesktopAgent.SystrayApp.Configuration;
using CalmeMex.DesktopAgent.SystrayApp.Jobs;

namespace CalmeMex.DesktopAgent.SystrayApp
{
    internal static class Program
    {
        private const string NativeMessagingHostName = "com.calmemex.native_messaging";
        private const string PathPlaceholder = "%NATIVE_MESSAGING_HOST_PATH%";
        private const string NativeMessagingIpcPipeName = "CalmeMex.NativeMessagingHost";

        private static Mutex? _appMutex;
        private static EnhancedDesktopLogger? _logger;
        private static AgentService? _agentService;

        /// <summary>
        /// Gets a user-specific mutex name that allows each user session to run their own instance
        /// while preventing multiple instances for the same user in the same session
        /// </summary>
        private static string GetInstanceMutexName()
        {
            try
            {
                // Get current user's SID
                var currentIdentity = WindowsIdentity.GetCurrent();
                var userSid = currentIdentity.User?.Value;

                if (!string.IsNullOrEmpty(userSid))
                {
                    return $"CalmeMex_DesktopAgent_{userSid}";
                }
            }
            catch
            {
                // Fallback to username if SID retrieval fails
            }

            // Fallback: use username as the unique identifier
            var username = Environment.UserName;
            return $"CalmeMex_DesktopAgent_{username}";
        }

        [STAThread]
        private static void Main(string[] args)
        {
            // Create user-specific mutex to allow each user session to run their own instance
            // This allows multiple users to be logged in simultaneously while preventing
            // multiple instances for the same user in the same session
            var mutexName = GetInstanceMutexName();
            _appMutex = new Mutex(false, mutexName);

            if (!_appMutex.WaitOne(0))
            {
                MessageBox.Show(
                    "CalmeMex Desktop Agent is already running for your user session.\n\nPlease check the system tray for the CalmeMex icon.",
                    "Application Already Running",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            try
            {
                // Use TLS 1.2 for secure communications.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                // Initialise Logger top level single instance.
                var appVer = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version ?? new Version(1, 0);
                _logger = new EnhancedDesktopLogger(
                    appType: EnhancedDesktopLogger.Place.Agent,
                    productName: "CalmeMex Desktop Agent",
                    appVersion: appVer,
                    appServerUrl: AppSettings.Config,
                    sentryDsn: AppSettings.SentryDsn);

                // Set file logging level from app settings (with fallback to default)
                LogLevel fileLogLevel = Properties.Settings.Default.FileLogLevel;
                if (fileLogLevel == LogLevel.Unknown)
                {
                    // Fallback to string-based settings if Properties.Settings.Default is invalid
                    if (!Enum.TryParse(AppSettings.FileLogLevel, true, out fileLogLevel))
                    {
                        fileLogLevel = LogLevel.Warning; // Default to Warning
                    }
                }

                EnhancedDesktopLogger.FileLoggerLevel = fileLogLevel;

                // To customize application configuration such as set high DPI settings or default font,
                // see https://aka.ms/applicationconfiguration.
                ApplicationConfiguration.Initialize();

                // Setup global exception handling at AppDomain and thread levels
                Application.ThreadException += Application_ThreadException;
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

                // Register native messaging host for browser extensions
                try
                {
                    RegisterNativeMessagingHost();
                }
                catch (Exception ex)
                {
                    _logger?.Warn(ex, "Failed to register native messaging host, continuing anyway");
                }

                SignalRServer.Start();

                // Start the timer service
                _agentService = new AgentService();
                _agentService.OnStart(Array.Empty<string>());

                // Add a hook to handle session events
                // https://stackoverflow.com/questions/1921670/how-do-i-capture-windows-shutdown-evet-in-c-sharp-winform-line-to-log-this-info
                Microsoft.Win32.SystemEvents.SessionEnding += new SessionEndingEventHandler(SystemEvents_SessionEnding);

                // Start native messaging named pipe server for safe process identification
                // This prevents the native messaging host from accidentally connecting to
                // unrelated CalmeMex instances (e.g., systray apps, tray popup apps with different API URLs)
                _ = Task.Run(async () => await StartNativeMessagingIpcServer());

                // Create the application context that will manage the systray application
                var appContext = AgentUiApplicationContext.Current;

                try
                {
                    // Run the application with the systray context - this is required to stay alive
                    Application.Run(appContext);
                    _agentService.OnStop();

                    // Unregister native messaging host on shutdown
                    try
                    {
                        UnregisterNativeMessagingHost();
                    }
                    catch (Exception ex)
                    {
                        _logger?.Warn(ex, "Failed to unregister native messaging host during shutdown");
                    }

                    Environment.Exit(0); // Properly kill the process when app exits normally
                }
                finally
                {
                    // Always dispose the app context properly
                    appContext?.Dispose();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Fatal error initializing CalmeMex Desktop Agent: {ex}");
                MessageBox.Show(
                    $"Failed to start CalmeMex Desktop Agent:\n\n{ex.Message}\n\n{ex.StackTrace}",
                    "Initialisation Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                Environment.Exit(1);
            }
            finally
            {

                // Release and dispose the mutex when the application exits
                _appMutex?.ReleaseMutex();
                _appMutex?.Dispose();
            }
        }

        // Stops the agent service and closes the application when the Windows session ends
        private static void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            Microsoft.Win32.SystemEvents.SessionEnding -= new SessionEndingEventHandler(SystemEvents_SessionEnding);
            _agentService?.OnStop();
            AgentUiApplicationContext.Current.ExitThread();
        }

        // Application level UI thread(s) only
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            _logger?.Error(e.Exception, "Application level UI thread exception");
        }

        // Application level exceptions from main AppDomain
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            _logger?.Error((Exception)e.ExceptionObject, "Application level non-UI thread exception");
        }

        /// <summary>
        /// Gets the SignalR port from the Windows registry
        /// </summary>
        private static int GetSignalRPortFromRegistry()
        {
            try
            {
                using (var key = Registry.CurrentUser?.OpenSubKey(@"Software\CalmeMex"))
                {
                    if (key != null)
                    {
                        var portValue = key.GetValue("SignalRPort");
                        if (portValue != null && int.TryParse(portValue.ToString(), out int port))
                        {
                            return port;
                        }
                    }
                }
                return 0; // Default fallback
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, "Error reading SignalR port from registry");
                return 0;
            }
        }

        /// <summary>
        /// Registers the native messaging host for browser extension communication.
        /// Copies the native messaging host files from the systray app directory to AppData, updates the manifest with the correct path, and registers it in the Windows registry.
        /// </summary>
        private static void RegisterNativeMessagingHost()
        {
            try
            {
                _logger?.Info("=== Starting Native Messaging Host Registration ===");

                // Get the systray app executable path safely
                var exePath = Environment.ProcessPath;
                if (!File.Exists(exePath))
                {
                    throw new FileNotFoundException($"Executable path does not exist: {exePath}");
                }
                _logger?.Info($"Verified executable exists: {exePath}");

                // Get user AppData directory
                var userAppDataDir = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "CalmeMex Ltd",
                    "CalmeMex Desktop Agent"
                );

                // Ensure directory exists
                Directory.CreateDirectory(userAppDataDir);
                _logger?.Info($"Manifest directory ready: {userAppDataDir}");

                // Manifest file path in AppData
                var manifestPath = Path.Combine(userAppDataDir, "com.calmemex.native_messaging.json");

                // Read manifest template from BaseDirectory
                var manifestContent = ReadManifestTemplate();
                _logger?.Info($"Manifest template loaded ({manifestContent.Length} bytes)");

                // Find the Native Messaging Host executable in the same directory as the systray app
                var sourceHostExe = Path.Combine(
                    Path.GetDirectoryName(exePath) ?? "",
                    "CalmeMex.NativeMessagingHost.exe"
                );

                if (!File.Exists(sourceHostExe))
                {
                    throw new FileNotFoundException($"Native Messaging Host executable not found at {sourceHostExe}");
                }

                // Copy Native Messaging Host EXE to user directory (Edge requires executable path matches manifest)
                var destHostExe = Path.Combine(userAppDataDir, "CalmeMex.NativeMessagingHost.exe");
                File.Copy(sourceHostExe, destHostExe, true);
                _logger?.Info($"Copied native messaging host EXE to user directory: {destHostExe}");

                // Verify the EXE was copied
                if (!File.Exists(destHostExe))
                {
                    throw new FileNotFoundException($"Failed to copy native messaging host files to user directory");
                }

                // Escape backslashes for JSON path
                var escapedManifestPath = destHostExe.Replace("\\", "\\\\");

                // Replace the path in the manifest
                var updatedManifest = manifestContent.Replace(PathPlaceholder, escapedManifestPath);
                _logger?.Info($"Manifest content (first 500 chars):\n{updatedManifest.Substring(0, Math.Min(500, updatedManifest.Length))}");

                // Write manifest with explicit encoding to file
                File.WriteAllText(manifestPath, updatedManifest, Encoding.UTF8);
                _logger?.Info($"Manifest file written to: {manifestPath}");

                // Verify the file exists and is readable
                if (!File.Exists(manifestPath))
                {
                    throw new FileNotFoundException($"Failed to write manifest file: {manifestPath}");
                }

                _logger?.Info($"Verified manifest file exists and is readable");

                // Register the manifest in Windows Registry
                RegisterNativeMessagingHostInRegistry(manifestPath);

                _logger?.Info("=== Native Messaging Host Registration Complete ===");
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, "Failed to register native messaging host");
                throw new Exception($"Failed to register native messaging host: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Reads the native messaging manifest template from the application directory.
        /// </summary>
        private static string ReadManifestTemplate()
        {
            try
            {
                var templatePath = Path.Combine(
                    AppContext.BaseDirectory,
                    "NativeMessagingManifest.json"
                );

                if (!File.Exists(templatePath))
                {
                    throw new FileNotFoundException($"Manifest template not found at {templatePath}");
                }

                return File.ReadAllText(templatePath, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to read manifest template: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Registers the native messaging host in Windows Registry for both Chrome and Edge.
        /// </summary>
        private static void RegisterNativeMessagingHostInRegistry(string manifestPath)
        {
            try
            {
                _logger?.Info("--- Registering in browser registry keys ---");

                // Clean up any stale registry entries from previous installs
                CleanupNativeMessagingRegistry(NativeMessagingHostName);
                
                RegisterNativeMessagingHostInBrowser("Google\\Chrome", NativeMessagingHostName, manifestPath);
                RegisterNativeMessagingHostInBrowser("Microsoft\\Edge", NativeMessagingHostName, manifestPath);

                // Verify the registration
                VerifyNativeMessagingRegistration(NativeMessagingHostName);

                _logger?.Info("--- Registry registration complete ---");
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, "Failed to register native messaging host in registry");
                throw new Exception($"Failed to register native messaging host in registry: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Cleans up stale native messaging registry entries before re-registration.
        /// </summary>
        private static void CleanupNativeMessagingRegistry(string hostName)
        {
            try
            {
                _logger?.Info("Cleaning up any stale registry entries");

                // Clean up Chrome entry
                using var chromeKey = Registry.CurrentUser.OpenSubKey(
                    @"Software\Google\Chrome\NativeMessagingHosts", true);
                if (chromeKey != null && chromeKey.GetSubKeyNames().Contains(hostName))
                {
                    chromeKey.DeleteSubKey(hostName, throwOnMissingSubKey: false);
                    _logger?.Info($"Cleaned up Chrome registry entry: Software\\Google\\Chrome\\NativeMessagingHosts\\{hostName}");
                }

                // Clean up Edge entry
                using var edgeKey = Registry.CurrentUser.OpenSubKey(
                    @"Software\Microsoft\Edge\NativeMessagingHosts", true);
                if (edgeKey != null && edgeKey.GetSubKeyNames().Contains(hostName))
                {
                    edgeKey.DeleteSubKey(hostName, throwOnMissingSubKey: false);
                    _logger?.Info($"Cleaned up Edge registry entry: Software\\Microsoft\\Edge\\NativeMessagingHosts\\{hostName}");
                }
            }
            catch (Exception ex)
            {
                _logger?.Warn(ex, "Non-critical: Error cleaning up stale registry entries");
            }
        }

        /// <summary>
        /// Verifies that native messaging host registration is correct.
        /// 
        /// HOW IT WORKS:
        /// Browser validation of native messaging hosts follows this path:
        /// 1. Browser looks up registry key: HKEY_CURRENT_USER\Software\Google\Chrome\NativeMessagingHosts\com.calmemex.native_messaging
        /// 2. Registry value contains the full file path to our registered manifest JSON file
        ///    Example: C:\Users\&lt;user&gt;\AppData\Roaming\CalmeMex Ltd\CalmeMex Desktop Agent\com.calmemex.native_messaging.json
        /// 3. Browser reads that manifest JSON file
        /// 4. manifest.json contains: { "path": "C:\Users\&lt;user&gt;\AppData\Roaming\CalmeMex Ltd\CalmeMex Desktop Agent\CalmeMex.NativeMessagingHost.exe" }
        /// 5. If the host executable (step 4) doesn't exist → browser gives up with "Specified native messaging host not found"
        /// 
        /// Therefore, verification only needs to check registry steps 1 and 2:
        /// - Does registry key exist in HKEY_CURRENT_USER? (Chrome or Edge)
        /// - Does it point to an actual JSON file on disk?
        /// - If yes → browser can find the manifest and continue validation
        /// 
        /// COMMON FAILURE MODES:
        /// - Registry key exists but points to deleted manifest file → browser fails silently
        /// - No registry key at all → browser never finds the messaging host
        /// 
        /// The browser-specific format is always: Software\[Browser]\NativeMessagingHosts\[host.name]
        /// Where [Browser] is "Google\Chrome" for Google Chrome or "Microsoft\Edge" for Edge.
        /// </summary>
        private static void VerifyNativeMessagingRegistration(string hostName)
        {
            try
            {
                _logger?.Info("Verifying native messaging registration");
                var chromeValid = VerifyBrowserRegistration("Google\\Chrome", hostName);
                var edgeValid = VerifyBrowserRegistration("Microsoft\\Edge", hostName);

                if (chromeValid || edgeValid)
                {
                    _logger?.Info($"Registry verification passed - Chrome: {chromeValid}, Edge: {edgeValid}");
                }
                else
                {
                    _logger?.Warn("⚠ Registry verification: No valid browser entries found");
                }
            }
            catch (Exception ex)
            {
                _logger?.Warn(ex, "Error verifying native messaging registration");
            }
        }

        /// <summary>
        /// Verifies that a native messaging host is registered for the specified browser.
        /// This method checks if the registry key exists and points to a valid manifest file on disk.
        /// </summary>
        private static bool VerifyBrowserRegistration(string browserRegPath, string hostName)
        {
            try
            {
                var registryPath = $"Software\\{browserRegPath}\\NativeMessagingHosts\\{hostName}";

                using var key = Registry.CurrentUser.OpenSubKey(registryPath);
                if (key != null)
                {
                    var value = key.GetValue(null);
                    if (value != null)
                    {
                        var path = value.ToString() ?? "";
                        if (File.Exists(path))
                        {
                            _logger?.Info($"{browserRegPath} registration verified: {path}");
                            return true;
                        }
                        else
                        {
                            _logger?.Warn($"✗ {browserRegPath} registration points to non-existent file: {path}");
                            return false;
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                _logger?.Warn(ex, $"Error verifying {browserRegPath} registration");
                return false;
            }
        }

        /// <summary>
        /// Registers the native messaging host for a specific browser using the browser's registry path.
        /// </summary>
        private static void RegisterNativeMessagingHostInBrowser(string browserRegPath, string hostName, string manifestPath)
        {
            try
            {
                var registryPath = $"Software\\{browserRegPath}\\NativeMessagingHosts\\{hostName}";
                using var key = Registry.CurrentUser.CreateSubKey(registryPath);

                if (key != null)
                {
                    key.SetValue("", manifestPath);
                    _logger?.Info($"Registered in {browserRegPath}: {manifestPath}");
                }
                else
                {
                    _logger?.Warn($"⚠ Failed to create registry key for {browserRegPath}");
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, $"Failed to register native messaging host in {browserRegPath}");
                throw new Exception($"Failed to register native messaging host in {browserRegPath}: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Starts a named pipe IPC server that responds to requests from the native messaging host.
        /// This prevents the NMH from accidentally connecting to unrelated CalmeMex instances.
        /// </summary>
        private static async Task StartNativeMessagingIpcServer()
        {
            try
            {
                while (true)
                {
                    try
                    {
                        var pipeName = GetNativeMessagingIpcPipeName();
                        using (var pipeServer = new NamedPipeServerStream(
                            pipeName,
                            PipeDirection.InOut,
                            NamedPipeServerStream.MaxAllowedServerInstances,
                            PipeTransmissionMode.Byte))
                        {
                            _logger?.Info($"IPC named pipe waiting for connection on: {pipeName}");
                            await pipeServer.WaitForConnectionAsync();

                            // Read request
                            var buffer = new byte[16];
                            var bytesRead = await pipeServer.ReadAsync(buffer, 0, buffer.Length);
                            var request = Encoding.UTF8.GetString(buffer, 0, bytesRead).Trim();

                            // Handle GetPort request
                            if (request == "GetPort")
                            {
                                var port = GetSignalRPortFromRegistry();
                                var response = BitConverter.GetBytes(port);
                                await pipeServer.WriteAsync(response, 0, 4);
                                await pipeServer.FlushAsync();
                                _logger?.Debug($"IPC: Responded to GetPort request with port {port}");
                            }
                            else
                            {
                                _logger?.Warn($"IPC: Unknown request: {request}");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger?.Warn(ex, "IPC server error handling client");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, "IPC named pipe server error");
            }
        }

        /// <summary>
        /// Gets the unique named pipe name for the current Windows user.
        /// </summary>
        private static string GetNativeMessagingIpcPipeName()
        {
            try
            {
                var identity = WindowsIdentity.GetCurrent();
                var sid = identity.User?.Value ?? "";
                if (!string.IsNullOrEmpty(sid))
                {
                    return $"{NativeMessagingIpcPipeName}.{sid}";
                }
            }
            catch
            {
            }
            return $"{NativeMessagingIpcPipeName}.{Environment.UserName}";
        }

        /// <summary>
        /// Unregisters the native messaging host from both Chrome and Edge registry locations.
        /// </summary>
        private static void UnregisterNativeMessagingHost()
        {
            try
            {
                _logger?.Info("=== Unregistering Native Messaging Host ===");

                UnregisterNativeMessagingHostFromBrowser("Google\\Chrome", NativeMessagingHostName);
                UnregisterNativeMessagingHostFromBrowser("Microsoft\\Edge", NativeMessagingHostName);

                // Also clean up the manifest and native host files from AppData
                try
                {
                    var userAppDataDir = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                        "CalmeMex Ltd",
                        "CalmeMex Desktop Agent"
                    );
                    var manifestPath = Path.Combine(userAppDataDir, $"{NativeMessagingHostName}.json");
                    
                    if (File.Exists(manifestPath))
                    {
                        File.Delete(manifestPath);
                        _logger?.Info($"Deleted manifest file: {manifestPath}");
                    }

                    // Also delete the native host files
                    var filesToDelete = new[] { "CalmeMex.NativeMessagingHost.exe" };
                    foreach (var file in filesToDelete)
                    {
                        var filePath = Path.Combine(userAppDataDir, file);
                        if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                            _logger?.Info($"Deleted: {file}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger?.Warn(ex, "Error cleaning up native messaging host files from AppData");
                }

                _logger?.Info("=== Native Messaging Host Unregistration Complete ===");
            }
            catch (Exception ex)
            {
                _logger?.Warn(ex, "Error unregistering native messaging host");
            }
        }

        /// <summary>
        /// Unregisters the native messaging host from a specific browser's registry path.
        /// </summary>
        private static void UnregisterNativeMessagingHostFromBrowser(string browserRegPath, string hostName)
        {
            try
            {
                var registryPath = $"Software\\{browserRegPath}\\NativeMessagingHosts";
                using var key = Registry.CurrentUser.OpenSubKey(registryPath, true);

                if (key != null)
                {
                    key.DeleteSubKey(hostName, throwOnMissingSubKey: false);
                    _logger?.Info($"Unregistered from {browserRegPath}");
                }
            }
            catch (Exception ex)
            {
                _logger?.Warn(ex, $"Error unregistering from {browserRegPath}");
            }
        }
    }
}
