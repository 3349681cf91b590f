// Stand-in for the product's archive server, which can't be had here. It keeps its access log
// (who read which archived message) in <data folder>/access.log, one entry a line:
//   sno TAB time (UTC, yyyy-MM-ddTHH:mm:ss) TAB administrator TAB client IPv4 TAB command TAB
//   owner's user id TAB message id
// and answers on a loopback port the requests of the console's ArchiveClient, one line each:
//   LOGLIST page pageSize   one page (from 0) of the log, newest first:
//                           <loglist total="n"><log><sno>…</sno><actime>…</actime><adminid>…
//                           </adminid><browserip4>…</browserip4><command>…</command>
//                           <msgownerid>…</msgownerid><msgid>…</msgid></log>…</loglist>
//   STAT                    "version filesize available datasize diskfree disktotal" of its folder
// answered "OK length" and the UTF-8 body, or "ERR 1" for a request it doesn't know.
//
//   dotnet ArchiveServer.dll --dir <data folder> [--port N]   (port 0 = a free one) prints
//   "Listening on 127.0.0.1:PORT" and runs until stopped.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;

namespace ArchiveServer
{
	static class Program
	{
		static string dir;

		static int Main(string[] args)
		{
			int port = 0;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--dir") dir = args[i + 1];
				else if (args[i] == "--port") port = int.Parse(args[i + 1]);
			}
			if (dir == null)
			{
				Console.Error.WriteLine("usage: ArchiveServer --dir <data folder> [--port N]");
				return 2;
			}
			Directory.CreateDirectory(dir);
			var listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Console.WriteLine("Listening on " + listener.LocalEndpoint);
			while (true)
			{
				var client = listener.AcceptTcpClient();
				new Thread(() => Serve(client)) { IsBackground = true }.Start();
			}
		}

		static void Serve(TcpClient client)
		{
			using (client)
			{
				var stream = client.GetStream();
				string[] words = (new StreamReader(stream, Encoding.UTF8).ReadLine() ?? "").Split(' ');
				byte[] answer = Encoding.ASCII.GetBytes("ERR 1\r\n");
				if (words[0] == "LOGLIST" && words.Length == 3)
				{
					byte[] body = Encoding.UTF8.GetBytes(LogList(int.Parse(words[1]), int.Parse(words[2])));
					answer = Encoding.ASCII.GetBytes("OK " + body.Length + "\r\n").Concat(body).ToArray();
				}
				else if (words[0] == "STAT" && words.Length == 1)
				{
					byte[] body = Encoding.ASCII.GetBytes(Stat());
					answer = Encoding.ASCII.GetBytes("OK " + body.Length + "\r\n").Concat(body).ToArray();
				}
				stream.Write(answer, 0, answer.Length);
			}
		}

		/// <summary>
		/// "version filesize available datasize diskfree disktotal": the data folder's files as the
		/// store (all of it in use) and the disk that holds it.
		/// </summary>
		static string Stat()
		{
			long size = new DirectoryInfo(dir).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
			var drive = new DriveInfo(Path.GetFullPath(dir));
			return string.Join(" ", 0x100, size, 0, size, drive.AvailableFreeSpace, drive.TotalSize);
		}

		static readonly string[] Fields = { "sno", "actime", "adminid", "browserip4", "command", "msgownerid", "msgid" };

		static string LogList(int page, int pageSize)
		{
			string path = Path.Combine(dir, "access.log");
			var entries = (File.Exists(path) ? File.ReadAllLines(path, Encoding.UTF8) : new string[0]).Where(l => l.Length > 0).Reverse().ToList();
			var xml = new StringBuilder("<loglist total=\"" + entries.Count + "\">");
			foreach (string entry in entries.Skip(page * pageSize).Take(pageSize))
			{
				string[] values = entry.Split('\t');
				xml.Append("<log>");
				for (int i = 0; i < Fields.Length && i < values.Length; i++)
					xml.Append("<" + Fields[i] + ">" + SecurityElement.Escape(values[i]) + "</" + Fields[i] + ">");
				xml.Append("</log>");
			}
			return xml.Append("</loglist>").ToString();
		}
	}
}
