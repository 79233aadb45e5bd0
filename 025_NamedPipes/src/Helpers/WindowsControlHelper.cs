/*
 * Finds and lists a window's child controls through Win32Helper. Each child gets a class from
 * WindowControlClass and a 1-based position among children of that class, in the order
 * GetChildWindows returns them. FindChildControlMatchingSelectOptions uses this counting to
 * resolve a selector by class, then text, then index or dialog control ID, and returns the first
 * hit. ListWindowsControls reports every child with its class, index, text and whether its class
 * is recognised. SetFocusTo focuses a handle found this way.
 */
using System;
using System.Collections.Generic;
using CalmeMex.DomainSpecificLanguages.DesktopScript.Dto;
using CalmeMex.Logging;
using CalmeMex.Windows.Native.Win32;

namespace CalmeMex.Desktop.Service.Helpers
{
	public static class WindowsControlHelper
	{
		private static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

		public static IntPtr FindChildControlMatchingSelectOptions(ControlSelectOptions controlSelectOptions, IntPtr hWndParent)
		{
			List<IntPtr> childWindows = Win32Helper.GetChildWindows(hWndParent);

			// Count of controls seen so far per class
			var classCounts = new Dictionary<string, int>();
			// Every known class starts at zero, so the increments below never meet a missing key.
			foreach (WindowControlClass knownClass in Enum.GetValues(typeof(WindowControlClass)))
			{
				classCounts.Add(knownClass.ToString(), 0);
			}

			if (controlSelectOptions.ControlClass == WindowControlClass.Custom)
			{
				classCounts.Add(controlSelectOptions.CustomControlClass, 0);
			}

			foreach (IntPtr hWnd in childWindows)
			{
				string realClassName = Win32Helper.RealGetWindowClass(hWnd);
				_logger.Trace($"RealClassName: {realClassName}");

				WindowControlClass controlClass = WindowControlClassHelper.FromRealClassName(realClassName);
				// An unrecognised class is counted as Custom only when a custom class is requested
				// and the real name equals it. An unrecognised name that does not match is not
				// counted at all. In every other case the detected class's counter is incremented.
				if (controlClass == WindowControlClass.NONE && controlSelectOptions.ControlClass == WindowControlClass.Custom)
				{
					if (realClassName == controlSelectOptions.CustomControlClass)
					{
						controlClass = WindowControlClass.Custom;
						classCounts[controlClass.ToString()]++;
					}
				}
				else
				{
					classCounts[controlClass.ToString()]++;
				}

				if (controlSelectOptions.ControlClass != controlClass)
					continue;

				// Counting happens before the text filter, so the index is the control's position
				// among all children of its class. For example, the third Edit has index 3 even if
				// the first two have other text.
				int index = classCounts[controlClass.ToString()];
				string text = Win32Helper.GetWindowText(hWnd);

				if (!controlSelectOptions.IsMatchFor(text))
					continue;

				// A positive Index takes precedence over ControlId. With neither set, the first
				// child of the requested class whose text matches is returned.
				if (controlSelectOptions.Index > 0)
				{
					if (index != controlSelectOptions.Index)
						continue;

					_logger.Trace($"Found control text & index match for '{controlSelectOptions}'");
					return hWnd;
				}

				if (controlSelectOptions.ControlId.HasValue)
				{
					if (Win32Helper.GetDialogControlId(hWnd) != controlSelectOptions.ControlId.Value)
						continue;

					_logger.Trace($"Found control Content ID match for '{controlSelectOptions}'");
					return hWnd;
				}

				_logger.Trace($"Found control text only match for '{controlSelectOptions}'");
				return hWnd;
			}

			// IntPtr.Zero means no child matched, and SetFocusTo rejects it with an exception.
			return IntPtr.Zero;
		}

		public static void SetFocusTo(IntPtr hwndSelectedControl)
		{
			if (hwndSelectedControl == IntPtr.Zero)
			{
				throw new ArgumentNullException(nameof(hwndSelectedControl));
			}

			_logger.Trace($"Setting focus to {hwndSelectedControl}");
			Win32Helper.SetFocusInForegroundWindow(hwndSelectedControl);
		}

		public static List<WindowsControlMetadata> ListWindowsControls(IntPtr hWndParent)
		{
			var controls = new List<WindowsControlMetadata>();
			List<IntPtr> childWindows = Win32Helper.GetChildWindows(hWndParent);

			var classCounts = new Dictionary<string, int>();
			foreach (WindowControlClass knownClass in Enum.GetValues(typeof(WindowControlClass)))
			{
				classCounts.Add(knownClass.ToString(), 0);
			}

			foreach (IntPtr hWnd in childWindows)
			{
				string realClassName = Win32Helper.RealGetWindowClass(hWnd);
				WindowControlClass controlClass = WindowControlClassHelper.FromRealClassName(realClassName);
				// Unrecognised controls share the NONE counter. Two children of different unknown
				// classes therefore get indexes 1 and 2, even though each is reported under its
				// own real class name.
				classCounts[controlClass.ToString()]++;
				int index = classCounts[controlClass.ToString()];
				string text = Win32Helper.GetWindowText(hWnd);

				var metadata = new WindowsControlMetadata
				{
					ControlClass = controlClass == WindowControlClass.NONE ? realClassName : controlClass.ToString(),
					Index = index,
					Text = text,
					Supported = controlClass != WindowControlClass.NONE
				};
				controls.Add(metadata);
			}

			return controls;
		}
	}
}
