// Stands in for the CalmeMex cloud (its web API), which can't be had: a console program that serves it until it is ended.
using System;
using System.IO;
using System.Threading;

namespace CloudStandIn
{
    public static class Program
    {
        /// <summary>
        /// CloudStandIn.exe [apiUrl [hubUrl]]: serves the API (default http://127.0.0.1:5999/) from cloud.json beside the exe, printing each call,
        /// and the hubs at hubUrl (default http://127.0.0.1:5998/); reads commands (the hubs') from standard input until "quit", and at the
        /// input's end keeps serving until it is ended
        /// </summary>
        public static void Main(string[] args)
        {
            string url = args.Length > 0 ? args[0] : "http://127.0.0.1:5999/";
            using (var api = CloudApi.Start(url, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cloud.json")))
            {
                Hubs.Hubs.Start(args.Length > 1 ? args[1] : "http://127.0.0.1:5998/");
                Console.WriteLine($"The CalmeMex API stand-in answers at {api.Url}/ (\"quit\" ends it)");
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                    Command(api, line.Trim());
                if (line == null)
                    Thread.Sleep(Timeout.Infinite);
                Hubs.Hubs.Stop();
            }
        }

        private static void Command(CloudApi api, string line)
        {
            if (line.Length > 0)
                Console.WriteLine(Hubs.Hubs.Command(line) ?? $"Unknown command: {line}");
        }
    }
}
