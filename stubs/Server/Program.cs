// Replacement of the partner platform's servers: one program on 127.0.0.1 (port of FENLENEX_SERVER_URL, default 5080).
using System;
using System.Threading;

namespace Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = args.Length > 0 ? X.Int(args[0]) : 0;
            var host = Host.Start(port, args.Length > 1 ? args[1] : null);
            Console.WriteLine("server: partner platform and outside stand-ins on " + host.BaseUrl + " (Ctrl+C stops)");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            stop.WaitOne();
            host.Stop();
            return 0;
        }
    }
}
