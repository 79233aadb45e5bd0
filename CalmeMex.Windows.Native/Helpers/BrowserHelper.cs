using System;
using System.IO;
using Microsoft.Win32;

namespace CalmeMex.Windows.Native.Helpers
{
    public static class BrowserHelper
    {
        /// <summary>
        /// The executable of the user's default web browser, or null when none is set.
        /// On Windows the open command of the http URL association the user chose; elsewhere the browser named by BROWSER,
        /// else the system's default browser x-www-browser, when found on the PATH.
        /// </summary>
        public static string GetDefaultBrowserPath()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return FindOnPath(Environment.GetEnvironmentVariable("BROWSER")) ?? FindOnPath("x-www-browser");

            string progId;
            using (var userChoice = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice"))
            {
                progId = userChoice?.GetValue("ProgId") as string ?? "http";
            }

            string command;
            using (var openCommand = Registry.ClassesRoot.OpenSubKey(progId + @"\shell\open\command"))
            {
                command = (openCommand?.GetValue(null) as string)?.Trim();
            }

            if (string.IsNullOrEmpty(command))
                return null;

            // "C:\Program Files\Browser\browser.exe" --single-argument %1  or  C:\Browser\browser.exe -osint -url "%1"
            if (command.StartsWith("\""))
                return command.Substring(1, command.IndexOf('"', 1) - 1);

            int exe = command.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            return exe < 0 ? command : command.Substring(0, exe + 4);
        }

        private static string FindOnPath(string program)
        {
            if (string.IsNullOrWhiteSpace(program))
                return null;

            if (Path.IsPathRooted(program))
                return File.Exists(program) ? program : null;

            foreach (string folder in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator))
            {
                string candidate = Path.Combine(folder, program);
                if (File.Exists(candidate))
                    return candidate;
            }
            return null;
        }
    }
}
