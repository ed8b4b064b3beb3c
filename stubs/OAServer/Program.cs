// Command line of the stand-in OA web server + WinQ IM server (replaces the real Domino OA and WinQ servers; not them)
using System;
using System.IO;
using System.Threading;

namespace OAServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2 || !int.TryParse(args[0], out int httpPort) || !int.TryParse(args[1], out int winqPort))
            {
                Console.Error.WriteLine("usage: mono OAServer.exe <httpPort> <winqPort> [dataDir]");
                return 2;
            }
            string dataDir = args.Length > 2 ? args[2] : StandInServer.FindDataDir(AppDomain.CurrentDomain.BaseDirectory);
            var server = new StandInServer(dataDir);
            server.Start(httpPort, winqPort);
            Console.WriteLine("OAServer listening: http://127.0.0.1:" + server.HttpPort + " winq 127.0.0.1:" + server.WinQPort + " data " + Path.GetFullPath(dataDir));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
