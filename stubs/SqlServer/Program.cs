// Part of a stand-in for Microsoft SQL Server, used because none can be had here.
// Entry point: dotnet SqlServer.dll [--port N] [--data DIR]; listens on 127.0.0.1 only and
// serves each client connection on its own thread until killed.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = 1433;
            string data = "data";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
                else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: SqlServer [--port N] [--data DIR]");
                    return 2;
                }
            }
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            SQLitePCL.Batteries_V2.Init();
            var server = new Server(data);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port + ", data in " + server.DataDir);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                client.NoDelay = true;
                var t = new Thread(() =>
                {
                    using (client) new TdsSession(server, client.GetStream()).Run();
                }) { IsBackground = true };
                t.Start();
            }
        }
    }
}
