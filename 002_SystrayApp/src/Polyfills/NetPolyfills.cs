using System.Reflection;
using System.Runtime.InteropServices;

// The few .NET 6+ APIs the agent's files call, for .NET Framework 4.8 (static extension members, so the call sites stay as written)

namespace System
{
    internal static class EnvironmentPolyfills
    {
        extension(Environment)
        {
            /// <summary>
            /// The path of the executable that started the process: the agent's own .exe (also when Mono runs it)
            /// </summary>
            public static string ProcessPath => Assembly.GetEntryAssembly()?.Location;
        }
    }
}

namespace System.Windows.Forms
{
    /// <summary>
    /// How a Windows Forms application scales with the display's DPI (.NET 6's System.Windows.Forms.HighDpiMode)
    /// </summary>
    internal enum HighDpiMode
    {
        DpiUnaware,
        SystemAware,
        PerMonitor,
        PerMonitorV2,
        DpiUnawareGdiScaled
    }

    internal static class ApplicationPolyfills
    {
        [DllImport("user32.dll")]
        private static extern bool SetProcessDPIAware();

        extension(Application)
        {
            /// <summary>
            /// Makes the process DPI aware on Windows (the one mode .NET Framework sets from code); false elsewhere, where Mono scales nothing
            /// </summary>
            public static bool SetHighDpiMode(HighDpiMode highDpiMode)
            {
                if (Environment.OSVersion.Platform != PlatformID.Win32NT || highDpiMode == HighDpiMode.DpiUnaware)
                    return false;

                return SetProcessDPIAware();
            }
        }
    }
}
