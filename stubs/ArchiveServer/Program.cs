// Stand-in for the product's archive server, which can't be had here. It keeps each archived
// message as <data folder>/<owner's user id>/<inbox|sent>/<message id>.eml, archived at the file's
// time; its access log (who read which archived message) in <data folder>/access.log, one entry a
// line:
//   sno TAB time (UTC, yyyy-MM-ddTHH:mm:ss) TAB administrator TAB client IPv4 TAB command TAB
//   owner's user id TAB message id
// and answers on a loopback port the requests of the console's ArchiveClient, one line of words
// (each escaped as URI data) each:
//   LOGLIST page pageSize   one page (from 0) of the log, newest first:
//                           <loglist total="n"><log><sno>…</sno><actime>…</actime><adminid>…
//                           </adminid><browserip4>…</browserip4><command>…</command>
//                           <msgownerid>…</msgownerid><msgid>…</msgid></log>…</loglist>
//   SEARCH owner mailbox limit [field compare value]…
//                           the owner's messages of that mailbox that meet every condition,
//                           newest first, at most limit: <messages><message><msgid/><fromname/>
//                           <fromaddr/><sentto/><subject/><rstime/> (UTC) <msgsize/><attachcount/>
//                           <attachments><file><name/><size/></file>…</attachments></message>…
//                           </messages>. Fields: rstime, fromaddr, fromname, sentto, subject,
//                           searchtext (the text bodies), attachcount; compare EQ, GE, LT or
//                           Contain (any case). The conditions on fromaddr and fromname together
//                           hold when one of them does (the sender's address or name).
//   MESSAGE owner mailbox msgid clientip admin command
//                           the message's bytes; the read goes into the access log
//   STAT                    "version filesize available datasize diskfree disktotal" of its folder
// answered "OK length" and the body (UTF-8 text, or the message), or "ERR 1" for a request it
// doesn't know, "ERR 2" for a message it doesn't have.
//
//   dotnet ArchiveServer.dll --dir <data folder> [--port N]   (port 0 = a free one) prints
//   "Listening on 127.0.0.1:PORT" and runs until stopped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using MimeKit;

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
				string[] words = (new StreamReader(stream, Encoding.UTF8).ReadLine() ?? "").Split(' ').Select(Uri.UnescapeDataString).ToArray();
				byte[] body = null;
				string error = "1";
				if (words[0] == "LOGLIST" && words.Length == 3)
					body = Encoding.UTF8.GetBytes(LogList(int.Parse(words[1]), int.Parse(words[2])));
				else if (words[0] == "SEARCH" && words.Length >= 4 && (words.Length - 4) % 3 == 0)
					body = Encoding.UTF8.GetBytes(Search(words));
				else if (words[0] == "STAT" && words.Length == 1)
					body = Encoding.ASCII.GetBytes(Stat());
				else if (words[0] == "MESSAGE" && words.Length == 7)
				{
					body = Message(words);
					error = "2";
				}
				byte[] answer = body == null ? Encoding.ASCII.GetBytes("ERR " + error + "\r\n")
					: Encoding.ASCII.GetBytes("OK " + body.Length + "\r\n").Concat(body).ToArray();
				stream.Write(answer, 0, answer.Length);
			}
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

		static readonly object logGate = new object();

		static string Folder(string owner, string mailbox)
		{
			return Path.Combine(dir, Guid.Parse(owner).ToString(), mailbox == "sent" ? "sent" : "inbox");
		}

		static byte[] Message(string[] w)
		{
			string path = Path.Combine(Folder(w[1], w[2]), Guid.Parse(w[3]) + ".eml");
			if (!File.Exists(path))
				return null;
			string log = Path.Combine(dir, "access.log");
			lock (logGate)
			{
				int sno = File.Exists(log) ? File.ReadAllLines(log).Count(l => l.Length > 0) + 1 : 1;
				File.AppendAllText(log, string.Join("\t", sno, DateTime.UtcNow.ToString("s"), w[5], w[4], w[6], Guid.Parse(w[1]), Guid.Parse(w[3])) + "\n", new UTF8Encoding(false));
			}
			return File.ReadAllBytes(path);
		}

		class Archived
		{
			public string Id, FromName, FromAddr, SentTo, Subject, Text;
			public DateTime Time;
			public long Size;
			public List<(string Name, long Size)> Files = new List<(string, long)>();

			public string Field(string name) => name switch
			{
				"rstime" => Time.ToString("s"),
				"fromaddr" => FromAddr,
				"fromname" => FromName,
				"sentto" => SentTo,
				"subject" => Subject,
				"searchtext" => Text,
				"attachcount" => Files.Count.ToString(),
				_ => "",
			};
		}

		static Archived Read(string path)
		{
			var message = MimeMessage.Load(path);
			var from = message.From.Mailboxes.FirstOrDefault();
			var a = new Archived
			{
				Id = Path.GetFileNameWithoutExtension(path),
				FromName = from?.Name ?? "",
				FromAddr = from?.Address ?? "",
				SentTo = string.Join(", ", message.To.Mailboxes.Select(m => m.Address)),
				Subject = message.Subject ?? "",
				Text = (message.TextBody ?? "") + " " + (message.HtmlBody ?? ""),
				Time = File.GetLastWriteTimeUtc(path),
				Size = new FileInfo(path).Length,
			};
			foreach (MimeEntity part in message.Attachments)
			{
				var content = new MemoryStream();
				if (part is MimePart mime)
					mime.Content?.DecodeTo(content);
				else if (part is MessagePart attached)
					attached.Message?.WriteTo(content);
				a.Files.Add((part.ContentDisposition?.FileName ?? part.ContentType.Name ?? "attachment", content.Length));
			}
			return a;
		}

		static bool Meets(string actual, string compare, string value)
		{
			switch (compare)
			{
				case "Contain": return actual.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
				case "EQ": return string.Equals(actual, value, StringComparison.OrdinalIgnoreCase);
			}
			int order = long.TryParse(actual, out long a) && long.TryParse(value, out long b) ? a.CompareTo(b)
				: DateTime.TryParse(actual, out DateTime x) && DateTime.TryParse(value, out DateTime y) ? x.CompareTo(y)
				: string.CompareOrdinal(actual, value);
			return compare == "GE" ? order >= 0 : compare == "LT" && order < 0;
		}

		static string Search(string[] w)
		{
			var conditions = new List<(string Field, string Compare, string Value)>();
			for (int i = 4; i < w.Length; i += 3)
				conditions.Add((w[i], w[i + 1], w[i + 2]));
			string folder = Folder(w[1], w[2]);
			var found = (Directory.Exists(folder) ? Directory.GetFiles(folder, "*.eml") : new string[0]).Select(Read)
				.Where(m => conditions.Where(c => c.Field != "fromaddr" && c.Field != "fromname").All(c => Meets(m.Field(c.Field), c.Compare, c.Value))
					&& (!conditions.Any(c => c.Field == "fromaddr" || c.Field == "fromname")
						|| conditions.Any(c => (c.Field == "fromaddr" || c.Field == "fromname") && Meets(m.Field(c.Field), c.Compare, c.Value))))
				.OrderByDescending(m => m.Time).Take(int.Parse(w[3]));
			var xml = new StringBuilder("<messages>");
			foreach (var m in found)
			{
				xml.Append("<message>");
				foreach (var (name, value) in new[] { ("msgid", m.Id), ("fromname", m.FromName), ("fromaddr", m.FromAddr), ("sentto", m.SentTo),
					("subject", m.Subject), ("rstime", m.Time.ToString("s")), ("msgsize", m.Size.ToString()), ("attachcount", m.Files.Count.ToString()) })
					xml.Append("<" + name + ">" + SecurityElement.Escape(value) + "</" + name + ">");
				xml.Append("<attachments>");
				foreach (var (name, size) in m.Files)
					xml.Append("<file><name>" + SecurityElement.Escape(name) + "</name><size>" + size + "</size></file>");
				xml.Append("</attachments></message>");
			}
			return xml.Append("</messages>").ToString();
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
	}
}
