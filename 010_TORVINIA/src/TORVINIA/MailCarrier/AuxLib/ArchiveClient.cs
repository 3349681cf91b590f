using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace TORVINIA.MailCarrier.AuxLib
{
	/// <summary>
	/// A client of the archive server (McGlobalConfig MajServerIP/MajListenPort). A request is one
	/// line; the answer is "OK length" followed by that many bytes of UTF-8 body, or "ERR code".
	/// </summary>
	public class ArchiveClient
	{
		private string _serverIp;
		private int _port;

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
			string[] v = Encoding.ASCII.GetString(body).Split(' ');
			si.DBVersion = int.Parse(v[0]);
			si.DBFilesize = long.Parse(v[1]);
			si.DBAvailable = long.Parse(v[2]);
			si.DBDatasize = long.Parse(v[3]);
			si.DBDiskfree = long.Parse(v[4]);
			si.DBDisktotal = long.Parse(v[5]);
			return true;
		}

		private bool Request(string line, out byte[] body)
		{
			body = null;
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
						return false;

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
				return false;
			}
			catch (IOException)
			{
				return false;
			}
		}
	}
}
