using System;
using System.Threading;
using CalmeMex.IE.SsoBho;

namespace IEStandIn
{
    /// <summary>
    /// Does Internet Explorer's part for the plug-in in one tab: creates it, gives it the tab (SetSite), loads a page, waits, closes
    /// the tab; prints what the plug-in injects into the page and the tabs it opens. The plug-in talks to the background process of
    /// this user (CalmeMex.IE.SsoBho.Background.exe), which should be running.
    ///   IEStandIn.exe [url [seconds]]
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

            Thread.Sleep(TimeSpan.FromSeconds(seconds));

            Console.WriteLine("IE: closing the tab");
            browser.Quit();
            plugIn.SetSite(null);
            plugIn.Dispose();
        }
    }
}
