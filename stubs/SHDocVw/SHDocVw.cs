// Stand-in for the SHDocVw interop assembly (Internet Explorer's browser control), which NuGet does not serve: the members the IE
// plug-in (007) uses, with the interfaces' real IIDs. As in the embedded (NoPIA) interop types, Document is dynamic.
using System;
using System.Runtime.InteropServices;

namespace SHDocVw
{
    public enum BrowserNavConstants
    {
        navOpenInNewTab = 2048,
        navOpenInBackgroundTab = 4096
    }

    /// <summary>The service ID under which a browser's site gives its IWebBrowser2 (SID_SWebBrowserApp)</summary>
    [ComImport, Guid("0002DF05-0000-0000-C000-000000000046")]
    public interface IWebBrowserApp
    {
    }

    [ComImport, Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E")]
    public interface IWebBrowser2
    {
        void Navigate2([In] ref object URL, [Optional, In] ref object Flags, [Optional, In] ref object TargetFrameName, [Optional, In] ref object PostData, [Optional, In] ref object Headers);

        dynamic Document { get; }

        string LocationURL { get; }
    }

    public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler([MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In] ref object URL);

    public delegate void DWebBrowserEvents2_ProgressChangeEventHandler(int Progress, int ProgressMax);

    public delegate void DWebBrowserEvents2_OnQuitEventHandler();

    /// <summary>The browser's events (DWebBrowserEvents2) as .NET events</summary>
    public interface DWebBrowserEvents2_Event
    {
        event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;

        event DWebBrowserEvents2_ProgressChangeEventHandler ProgressChange;

        event DWebBrowserEvents2_OnQuitEventHandler OnQuit;
    }

    /// <summary>The browser control: IWebBrowser2 with its events</summary>
    [ComImport, Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E")]
    public interface WebBrowser : IWebBrowser2, DWebBrowserEvents2_Event
    {
    }
}
