using System;
using System.Reflection;
using System.Threading;
using CalmeMex.IE.SsoBho;

namespace IEStandIn
{
    /// <summary>
    /// Does Internet Explorer's part for the plug-in in one tab: creates it, gives it the tab (SetSite), loads a page, waits, closes
    /// the tab; prints what the plug-in injects into the page and the tabs it opens. The plug-in talks to the background process of
    /// this user (CalmeMex.IE.SsoBho.Background.exe), which should be running. With a message (e.g. RefreshBookmarks), it is sent with the
    /// page's URL through the plug-in's message point once the page is loaded, as the page's content script would (the scripts are absent,
    /// so the plug-in never puts the point on the page's window).
    ///   IEStandIn.exe [url [seconds [message]]]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var url = args.Length > 0 ? args[0] : "https://www.example.com/login";
            var seconds = args.Length > 1 ? int.Parse(args[1]) : 10;

            var browser = new StandInBrowser();
            browser.Output += what => Console.WriteLine("plug-in: " + what);

            var plugIn = new SsoBho();
            plugIn.SetSite(new StandInSite(browser));
            Console.WriteLine("IE: plug-in " + plugIn.BhoId + " has the tab; loading " + url);
            browser.Load(url);
            if (args.Length > 2)
                ((BhoMessagePoint)typeof(SsoBho).GetField("_messagePoint", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plugIn)).SendMessageToBho(args[2], url, null, null);

            Thread.Sleep(TimeSpan.FromSeconds(seconds));

            Console.WriteLine("IE: closing the tab");
            browser.Quit();
            plugIn.SetSite(null);
            plugIn.Dispose();
        }
    }
}
