/*
 * Finds and lists a window's child controls by Win32 class, numbering each control by its 1-based
 * position among siblings of the same recognised class. FindChildControlMatchingSelectOptions and
 * ListWindowsControls both walk the handles from Win32Helper.GetChildWindows in order. Both map
 * each real class name through WindowControlClassHelper.FromRealClassName and keep a per-class
 * counter dictionary, so the Index a listing reports for a recognised class is the one the finder
 * matches against. SetFocusTo then focuses a handle the finder returned.
 */
using CalmeMex.DomainSpecificLanguages.DesktopScript.Dto;
using CalmeMex.Windows.Native;
using CalmeMex.Windows.Native.Win32;

namespace CalmeMex.DesktopAgent.SystrayApp.Helpers
{
    public static class WindowsControlHelper
    {
        /// <summary>
        /// Shared by every call, for trace output of real class names and of which match rule
        /// succeeded.
        /// </summary>
        private static readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        /// Finds the first control within a window or dialog box before running some operation
        /// on it such as setting the focus.
        /// </summary>
        /// <param name="controlSelectOptions">Describes the selection criteria for the control</param>
        /// <param name="hWndParent">Handle of the parent window ,</param>
        /// <returns>An hwnd for the selected control or IntPtr.Zero if no match</returns>
        public static IntPtr FindChildControlMatchingSelectOptions(
            ControlSelectOptions controlSelectOptions,
            IntPtr hWndParent)
        {
            var children = Win32Helper.GetChildWindows(hWndParent);

            // Counts are keyed by the enum name, and a child's index is its counter value right
            // after the increment, so the first child of a class gets 1 and the second gets 2.
            var controlIndexListForClassInstances = new Dictionary<string, int>();

            // Initialise helper dictionary to track the instance count for each supported class type
            foreach (WindowControlClass supportedClassType in Enum.GetValues(
                         typeof(WindowControlClass)))
                controlIndexListForClassInstances.Add(supportedClassType.ToString(), 0);

            // Initialise the helper dictionary for the custom class type if required
            if (controlSelectOptions.ControlClass == WindowControlClass.Custom)
                controlIndexListForClassInstances.Add(controlSelectOptions.CustomControlClass, 0);

            foreach (var child in children)
            {
                var realClassName = Win32Helper.RealGetWindowClass(child);

                _logger.Trace("RealClassName: " + realClassName);

                var supportedClassType = WindowControlClassHelper.FromRealClassName(realClassName);

                // An unrecognised child is counted only when a custom class is requested and its
                // real class name equals CustomControlClass; it is then treated as Custom and
                // tallied under the Custom counter. Every other child is tallied under its mapped
                // class, including unrecognised ones when no custom class is requested.
                if (supportedClassType == WindowControlClass.NONE &&
                    controlSelectOptions.ControlClass == WindowControlClass.Custom)
                {
                    if (realClassName == controlSelectOptions.CustomControlClass)
                    {
                        supportedClassType = WindowControlClass.Custom;
                        controlIndexListForClassInstances[supportedClassType.ToString()]++;
                    }
                }
                else controlIndexListForClassInstances[supportedClassType.ToString()]++;

                if (controlSelectOptions.ControlClass == supportedClassType)
                {
                    // The counter includes every earlier sibling of this class, not only those
                    // whose text matched, so the index is positional: with three controls of the
                    // class and Index 2, only the second can be returned, and only if its text
                    // also passes.
                    var controlIndex = controlIndexListForClassInstances[supportedClassType.ToString()];
                
                    if (!controlSelectOptions.IndexOnlyMatch)
                    {
                        var controlText = Win32Helper.GetWindowText(child);

                        if (!controlSelectOptions.IsMatchFor(controlText))
                            continue;
                    }

                    // A positive Index takes precedence over ControlId. When neither is set, the
                    // first control of the class whose text passes is returned, or the first of
                    // the class at all with IndexOnlyMatch.
                    if (controlSelectOptions.Index > 0)
                    {
                        if (controlIndex != controlSelectOptions.Index)
                            continue;
                        
                        _logger.Trace($"Found control text & index match for '{controlSelectOptions}'");

                        return child;
                    }

                    if (controlSelectOptions.ControlId.HasValue)
                    {
                        var childControlId = Win32Helper.GetDialogControlId(child);

                        if (childControlId != controlSelectOptions.ControlId)
                            continue;
                        
                        _logger.Trace($"Found control Content ID match for '{controlSelectOptions}'");

                        return child;
                    }

                    _logger.Trace($"Found control text only match for '{controlSelectOptions}'");

                    return child;
                }
            }

            // Zero means no child matched; SetFocusTo rejects this value.
            return IntPtr.Zero;
        }

        /// <summary>
        /// A zero handle raises ArgumentNullException rather than being passed on to Win32Helper.
        /// </summary>
        public static void SetFocusTo(IntPtr hwndSelectedControl)
        {
            if (hwndSelectedControl == IntPtr.Zero)
                throw new ArgumentNullException(nameof(hwndSelectedControl));

            _logger.Trace($"Setting focus to {hwndSelectedControl}");

            Win32Helper.SetFocusInForegroundWindow(hwndSelectedControl);
        }

        public static List<WindowsControlMetadata> ListWindowsControls(IntPtr hWndParent)
        {
            var outputSet = new List<WindowsControlMetadata>();

            var children = Win32Helper.GetChildWindows(hWndParent);

            var controlIndexListForClassInstances = new Dictionary<string, int>();

            // Initialise helper dictionary to track the instance count for each supported class type
            foreach (WindowControlClass supportedClassType in Enum.GetValues(
                         typeof(WindowControlClass)))
                controlIndexListForClassInstances.Add(supportedClassType.ToString(), 0);

            foreach (var child in children)
            {
                var realClassName = Win32Helper.RealGetWindowClass(child);

                var supportedClassType = WindowControlClassHelper.FromRealClassName(realClassName);

                // There is no custom class handling here, so all unrecognised children share the
                // NONE counter. Two unrecognised controls with different real class names get
                // indices 1 and 2.
                controlIndexListForClassInstances[supportedClassType.ToString()]++;

                var controlIndex = controlIndexListForClassInstances[supportedClassType.ToString()];

                var text = Win32Helper.GetWindowText(child);

                var controlMetadata = new WindowsControlMetadata
                {
                    ControlClass = supportedClassType == WindowControlClass.NONE
                        ? realClassName
                        : supportedClassType.ToString(),
                    Index = controlIndex,
                    Text = text,
                    Supported = supportedClassType != WindowControlClass.NONE
                };

                outputSet.Add(controlMetadata);
            }

            return outputSet;
        }
    }

    /// <summary>
    /// One row of ListWindowsControls output: a class name, a 1-based per-class index, the window
    /// text and whether the class is recognised.
    /// </summary>
    public class WindowsControlMetadata
    {
        public string ControlClass { get; set; }

        public int Index { get; set; }

        public string Text { get; set; }

        public bool Supported { get; set; }
    }
}
