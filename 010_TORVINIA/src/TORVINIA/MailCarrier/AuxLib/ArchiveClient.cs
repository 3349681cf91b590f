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
