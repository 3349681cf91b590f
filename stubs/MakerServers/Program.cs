// Stand-in for the maker's licence server and update server, which are outside servers. The
// licence server refuses every activation; the update server knows of no newer version.
//
//   dotnet MakerServers.dll [--port N]   listens on 127.0.0.1 (default 19980; 0 = a free one) and
//                                        prints "Listening on http://127.0.0.1:PORT/"
//   GET /activate?kind=&key=&version=    -> "0" (refused), as McGlobalConfig "ActivationUrl" is asked
//   GET /version?version=                -> "exist=0" and "notify=0" lines, as "NewVersionUrl" is asked
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace MakerServers
{
	static class Program
	{
		static void Main(string[] args)
		{
			int port = args.Length == 2 && args[0] == "--port" ? int.Parse(args[1]) : 19980;
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("Listening on http://127.0.0.1:" + port + "/");
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				string answer = context.Request.Url.AbsolutePath switch
				{
					"/activate" => "0",
					"/version" => "exist=0\nnotify=0\n",
					_ => null,
				};
				context.Response.StatusCode = answer == null ? 404 : 200;
				byte[] body = Encoding.UTF8.GetBytes(answer ?? "");
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}
	}
}
