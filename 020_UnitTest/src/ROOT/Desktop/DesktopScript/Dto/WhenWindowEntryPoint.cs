using System.Collections.Generic;
using System;

namespace CalmeMex.DomainSpecificLanguages.DesktopScript.Dto;

public class WhenWindowEntryPoint
{
    private List<IntPtr> _resumedAgainstWindows = new List<IntPtr>();
    private IntPtr _currentWhenWindowHandle;
    public WindowSizeConstraintOptions WindowSizeConstraintOptions { get; set; }

    public string WhenWindowCaption { get; set; }

    public ControlSelectOptions ControlSelectOptions { get; set; }

    public int TimeoutMs { get; set; }

    public DateTime ScheduledAt { get; set; }

    public DesktopScriptParser.ConditionalStatementBlockContext BlockStartingRule { get; set; }

    public bool SingleShot { get; set; }

    public IntPtr WhenWindowHandle
    {
        get { return _currentWhenWindowHandle; }
        set
        {
            _currentWhenWindowHandle = value;
            // if we are setting it (that is, it is not IntPtr.Zero), and it's not in the list of windows we've already 
            // tried to resume on, add it to the list.
            if (value != IntPtr.Zero && !_resumedAgainstWindows.Contains(value))
            {
                _resumedAgainstWindows.Add(value);
            }
        }
    }

    // given the handle to a current "when wndow" hwnd, check if it has already had its attempt to resume on it. this is used so that
    // we only attempt to resume on a window once. continual polling of the same window would be no good.
    public bool IsFirstRun(IntPtr hWndCurrentWhenWindow) => !_resumedAgainstWindows.Contains(hWndCurrentWhenWindow);

}
