using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace TORVINIA.MailCarrier.AuxLib
{
	/// <summary>
	/// A client of the archive server (McGlobalConfig MajServerIP/MajListenPort). A request is one
	/// line of words (escaped as URI data); the answer is "OK length" followed by that many bytes
	/// of body, or "ERR code" (LastErrorCode).
	/// </summary>
	public class ArchiveClient
	{
		private string _serverIp;
		private int _port;

		public enum ReturnCode
		{
			Success = 0,
			UnknownRequest = 1,
			NotFound = 2,
			LicenseNotExist = 3,
			ERROR_LICENSE = LicenseNotExist,
			ClientSocketError = -1,
			SERVER_NOT_RUNNING = ClientSocketError,
		}

		/// <summary>How the last request failed (Success when it did not).</summary>
		public ReturnCode LastErrorCode { get; private set; }

		/// <summary>One condition of a search: a message's field compared with a value.</summary>
		public class SearchItem
		{
			public enum Compare
			{
				EQ,
				GE,
				LT,
				Contain,
			}

			public SearchItem(string field, string value, Compare compare)
			{
				Field = field;
				Value = value;
				CompareType = compare;
			}

			public string Field { get; private set; }
			public string Value { get; private set; }
			public Compare CompareType { get; private set; }
		}

		/// <summary>The conditions of a search.</summary>
		public class SearchQuery : List<SearchItem>
		{
		}

		/// <summary>
		/// The user's archived messages of mailbox ("inbox" or "sent") that meet the query, newest
		/// first, at most limit: &lt;messages&gt;&lt;message&gt;&lt;msgid/&gt;&lt;fromname/&gt;&lt;fromaddr/&gt;&lt;sentto/&gt;&lt;subject/&gt;
		/// &lt;rstime/&gt; (UTC)&lt;msgsize/&gt;&lt;attachcount/&gt;&lt;attachments&gt;&lt;file&gt;&lt;name/&gt;&lt;size/&gt;&lt;/file&gt;…&lt;/attachments&gt;&lt;/message&gt;….
		/// </summary>
		public bool Search(Guid duId, string mailbox, int limit, SearchQuery query, out string retXml)
		{
			StringBuilder line = new StringBuilder(Words("SEARCH", duId.ToString(), mailbox, limit.ToString()));
			foreach (SearchItem item in query)
				line.Append(' ').Append(Words(item.Field, item.CompareType.ToString(), item.Value));
			byte[] body;
			bool ok = Request(line.ToString(), out body);
			retXml = ok ? Encoding.UTF8.GetString(body) : "";
			return ok;
		}

		/// <summary>
		/// The raw message; the server logs who read it (administrator, browser IP) and why
		/// (command: view, recover, download).
		/// </summary>
		public bool GetMessage(Guid duId, string mailbox, Guid msgId, string clientIp, string adminId, string command, out byte[] msgData)
		{
			return Request(Words("MESSAGE", duId.ToString(), mailbox, msgId.ToString(), clientIp, adminId, command), out msgData);
		}

		private static string Words(params string[] words)
		{
			string[] escaped = new string[words.Length];
			for (int i = 0; i < words.Length; i++)
				escaped[i] = Uri.EscapeDataString(words[i] ?? "");
			return string.Join(" ", escaped);
		}

		public ArchiveClient(string serverIp, int port)
		{
			_serverIp = serverIp;
			_port = port;
		}

		/// <summary>
		/// One page (from 0) of the server's access log, newest first, as
		/// &lt;loglist total="n"&gt;&lt;log&gt;&lt;sno/&gt;&lt;actime/&gt;&lt;adminid/&gt;&lt;browserip4/&gt;&lt;command/&gt;&lt;msgownerid/&gt;&lt;msgid/&gt;&lt;/log&gt;…;
		/// false when the server can't be reached or refuses.
		/// </summary>
		public bool GetLogList(int page, int pageSize, out string retXml)
		{
			byte[] body;
			bool ok = Request(string.Format("LOGLIST {0} {1}", page, pageSize), out body);
			retXml = ok ? Encoding.UTF8.GetString(body) : "";
			return ok;
		}

		/// <summary>The archive store's version and sizes in bytes.</summary>
		public class StatInfo
		{
			public int DBVersion;
			public long DBFilesize;
			public long DBAvailable;
			public long DBDatasize;
			public long DBDiskfree;
			public long DBDisktotal;
		}

		/// <summary>Fills si from the server's STAT answer; false when it can't be had.</summary>
		public bool GetStat(StatInfo si)
		{
			byte[] body;
			if (!Request("STAT", out body))
				return false;
			string[] fields = Encoding.ASCII.GetString(body).Split(' ');
			si.DBVersion = int.Parse(fields[0]);
			si.DBFilesize = long.Parse(fields[1]);
			si.DBAvailable = long.Parse(fields[2]);
			si.DBDatasize = long.Parse(fields[3]);
			si.DBDiskfree = long.Parse(fields[4]);
			si.DBDisktotal = long.Parse(fields[5]);
			return true;
		}

		private bool Request(string line, out byte[] body)
		{
			body = null;
			LastErrorCode = ReturnCode.Success;
			try
			{
				using (TcpClient client = new TcpClient(_serverIp, _port))
				{
					NetworkStream stream = client.GetStream();
					byte[] request = Encoding.UTF8.GetBytes(line + "\r\n");
					stream.Write(request, 0, request.Length);

					StringBuilder status = new StringBuilder();
					for (int b; (b = stream.ReadByte()) >= 0 && b != '\n'; )
						status.Append((char)b);
					string[] words = status.ToString().Trim().Split(' ');
					if (words[0] != "OK")
					{
						int code;
						LastErrorCode = words.Length > 1 && int.TryParse(words[1], out code) ? (ReturnCode)code : ReturnCode.UnknownRequest;
						return false;
					}

					body = new byte[int.Parse(words[1])];
					for (int read = 0, n; read < body.Length; read += n)
					{
						n = stream.Read(body, read, body.Length - read);
						if (n == 0)
							throw new IOException("the archive server closed the connection");
					}
					return true;
				}
			}
			catch (SocketException)
			{
				LastErrorCode = ReturnCode.ClientSocketError;
				return false;
			}
			catch (IOException)
			{
				LastErrorCode = ReturnCode.ClientSocketError;
				return false;
			}
		}
	}
}
