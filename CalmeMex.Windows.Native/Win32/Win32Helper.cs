using System;
using System.IO;
using System.Runtime.InteropServices;

namespace CalmeMex.Windows.Native.Win32
{
    public static partial class Win32Helper
    {
        private static readonly Guid LocalAppDataLow = new Guid("A520A1A4-1780-4FF6-BD18-167343C5AF16");

        [DllImport("shell32.dll")]
        private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid folderId, uint flags, IntPtr token, out IntPtr path);

        /// <summary>
        /// The user's LocalLow folder, the one folder a protected-mode (low integrity) process may write to; elsewhere than Windows, LocalLow under the user's local application data
        /// </summary>
        public static string GetLocalLowFolderPath()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LocalLow");

            IntPtr path;
            Marshal.ThrowExceptionForHR(SHGetKnownFolderPath(LocalAppDataLow, 0, IntPtr.Zero, out path));
            try
            {
                return Marshal.PtrToStringUni(path);
            }
            finally
            {
                Marshal.FreeCoTaskMem(path);
            }
        }
    }
}
