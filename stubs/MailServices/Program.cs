// Stand-in for the product's running mail services (SMTP receive, POP3, IMAP), which can't be had
// here, as far as the web console reads from them: each takes connections on a loopback port and
// keeps, in the install folder's Status folder where the console's AuxLib classes read them,
//   RtLog.txt                the real-time log: the last 1000 events of all services, oldest first,
//                            "time TAB service TAB message" a line
//   Session.<SERVICE>.txt    the service's open sessions: "id TAB client ip TAB client port TAB
//                            connected TAB last request time TAB user TAB last request" a line
// each rewritten under its ".lock" file (created only when absent). A line "id TAB port" that a
// reader appends to Session.<SERVICE>.close closes that session's connection.
// A connection is greeted and then only listened to: every line is its last request and an event
// of the log (a password masked); USER name / tag LOGIN name give its user; QUIT or LOGOUT ends it.
//
//   dotnet MailServices.dll --dir <install folder> [--smtpr N] [--pop3 N] [--imap N]
// listens for each service given (port 0 = a free one), prints "<SERVICE> 127.0.0.1:<port>" for
// each and then "Ready"; runs until stopped, and then removes its session tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MailServices
{
	class Session
	{
		public Guid Id = Guid.NewGuid();
		public TcpClient Client;
		public string Ip;
		public int Port;
		public DateTime ConnTime = DateTime.Now, LastTime = DateTime.Now;
		public string User = "", LastRequest = "";
	}

	static class Program
	{
		static string dir;
		static readonly object gate = new object();
		static readonly Dictionary<string, List<Session>> tables = new Dictionary<string, List<Session>>();
		static readonly List<string> log = new List<string>();

		static int Main(string[] args)
		{
			var ports = new Dictionary<string, int>();
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--dir") dir = Path.Combine(args[i + 1], "Status");
				else ports[args[i].TrimStart('-').ToUpperInvariant()] = int.Parse(args[i + 1]);
			}
			if (dir == null || ports.Count == 0)
			{
				Console.Error.WriteLine("usage: MailServices --dir <install folder> [--smtpr N] [--pop3 N] [--imap N]");
				return 2;
			}
			Directory.CreateDirectory(dir);
			foreach (var (service, port) in ports)
			{
				tables[service] = new List<Session>();
				WriteTable(service);
				var listener = new TcpListener(IPAddress.Loopback, port);
				listener.Start();
				Console.WriteLine(service + " " + listener.LocalEndpoint);
				new Thread(() => Accept(service, listener)) { IsBackground = true }.Start();
			}
			AppDomain.CurrentDomain.ProcessExit += (s, e) => { foreach (string service in tables.Keys) File.Delete(TablePath(service)); };
			Console.CancelKeyPress += (s, e) => Environment.Exit(0);
			Console.WriteLine("Ready");
			while (true)
			{
				Thread.Sleep(200);
				foreach (string service in tables.Keys)
					CloseRequested(service);
			}
		}

		static string TablePath(string service) => Path.Combine(dir, "Session." + service + ".txt");

		static void Accept(string service, TcpListener listener)
		{
			while (true)
			{
				var client = listener.AcceptTcpClient();
				new Thread(() => Serve(service, client)) { IsBackground = true }.Start();
			}
		}

		static void Serve(string service, TcpClient client)
		{
			var end = (IPEndPoint)client.Client.RemoteEndPoint;
			var s = new Session { Client = client, Ip = end.Address.ToString(), Port = end.Port };
			lock (gate) tables[service].Add(s);
			Log(service, s.Ip + ":" + s.Port + " connected");
			try
			{
				var stream = client.GetStream();
				var reader = new StreamReader(stream, Encoding.UTF8);
				byte[] hello = Encoding.ASCII.GetBytes(service == "SMTPR" ? "220 ready\r\n" : service == "POP3" ? "+OK ready\r\n" : "* OK ready\r\n");
				stream.Write(hello, 0, hello.Length);
				for (string line; (line = reader.ReadLine()) != null; )
				{
					string[] words = line.Split(' ');
					int cmd = service == "IMAP" ? 1 : 0;
					string verb = words.Length > cmd ? words[cmd].ToUpperInvariant() : "";
					if ((verb == "USER" || verb == "LOGIN") && words.Length > cmd + 1)
						s.User = words[cmd + 1];
					if (verb == "PASS" || verb == "LOGIN")
						line = string.Join(" ", words.Take(verb == "PASS" ? 1 : cmd + 2)) + " ****";
					lock (gate)
					{
						s.LastRequest = line;
						s.LastTime = DateTime.Now;
					}
					Log(service, s.Ip + ":" + s.Port + " " + line);
					if (verb == "QUIT" || verb == "LOGOUT")
						break;
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			client.Close();
			lock (gate) tables[service].Remove(s);
			Log(service, s.Ip + ":" + s.Port + " disconnected");
		}

		// Closes the sessions a reader asked to close.
		static void CloseRequested(string service)
		{
			string path = Path.ChangeExtension(TablePath(service), ".close");
			string[] requests;
			using (Lock(TablePath(service)))
			{
				if (!File.Exists(path))
					return;
				requests = File.ReadAllLines(path);
				File.Delete(path);
			}
			lock (gate)
				foreach (var s in tables[service].Where(s => requests.Contains(s.Id + "\t" + s.Port)))
					s.Client.Close();
		}

		static void Log(string service, string message)
		{
			lock (gate)
			{
				log.Add(DateTime.Now.ToString("s") + "\t" + service + "\t" + message.Replace('\t', ' '));
				if (log.Count > 1000)
					log.RemoveAt(0);
				string path = Path.Combine(dir, "RtLog.txt");
				using (Lock(path))
					File.WriteAllText(path, string.Concat(log.Select(l => l + "\n")), new UTF8Encoding(false));
				WriteTable(service);
			}
		}

		static void WriteTable(string service)
		{
			var text = new StringBuilder();
			foreach (var s in tables[service])
				text.Append(string.Join("\t", s.Id, s.Ip, s.Port, s.ConnTime.ToString("s"), s.LastTime.ToString("s"), s.User, s.LastRequest.Replace('\t', ' '))).Append('\n');
			using (Lock(TablePath(service)))
				File.WriteAllText(TablePath(service), text.ToString(), new UTF8Encoding(false));
		}

		// The lock the readers take too: the ".lock" file, created only when absent; one older than
		// ten seconds was left by a process that ended.
		static FileStream Lock(string path)
		{
			string lockPath = path + ".lock";
			while (true)
			{
				try
				{
					return new FileStream(lockPath, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose);
				}
				catch (IOException)
				{
					if (File.GetLastWriteTimeUtc(lockPath) < DateTime.UtcNow.AddSeconds(-10))
						File.Delete(lockPath);
					Thread.Sleep(10);
				}
			}
		}
	}
}
