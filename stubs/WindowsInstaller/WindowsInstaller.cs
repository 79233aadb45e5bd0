// Stand-in for WiX DTF's Microsoft.Deployment.WindowsInstaller (Session, ActionResult, CustomActionAttribute) at run time: the real
// Session is made only by Windows Installer (sealed, no public constructor) and calls msi.dll, which is not here. This Session holds the
// installer's properties itself; the host (the example, the tests) makes it and sets the properties an action reads.
using System;
using System.Collections.Generic;
using System.Reflection;

[assembly: AssemblyVersion("3.0.0.0")]

namespace Microsoft.Deployment.WindowsInstaller
{
    /// <summary>
    /// What a custom action returns to Windows Installer (the real values)
    /// </summary>
    public enum ActionResult
    {
        Success = 0,
        SkipRemainingActions = 259,
        UserExit = 1602,
        Failure = 1603,
        NotExecuted = 1626
    }

    /// <summary>
    /// Marks a method that Windows Installer calls as a custom action (Name: the entry point's name when it is not the method's)
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute
    {
        public CustomActionAttribute()
        {
        }

        public CustomActionAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// An installation session: its properties and its log
    /// </summary>
    public sealed class Session
    {
        private readonly Dictionary<string, string> _properties = new Dictionary<string, string>();

        /// <summary>
        /// A property, "" when it is not set, as Windows Installer gives it; setting "" or null removes it
        /// </summary>
        public string this[string property]
        {
            get => _properties.TryGetValue(property, out string value) ? value : "";
            set
            {
                if (string.IsNullOrEmpty(value))
                    _properties.Remove(property);
                else
                    _properties[property] = value;
            }
        }

        /// <summary>
        /// A line of the installation log (here the standard output)
        /// </summary>
        public void Log(string msg)
        {
            Console.WriteLine(msg);
        }
    }
}
