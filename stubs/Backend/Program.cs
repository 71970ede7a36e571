// Stands in for the app's HTTP API server: the command-line start (dotnet run --project stubs/Backend -- --port N).
using System;
using System.Threading;

namespace Backend
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = 0;
            int at = Array.IndexOf(args, "--port");
            if (at >= 0 && at + 1 < args.Length)
                port = int.Parse(args[at + 1]);
            Server server = new Server();
            Console.WriteLine("Backend listening on " + server.Start(port) + " (Ctrl+C stops it)");
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
        }
    }
}
