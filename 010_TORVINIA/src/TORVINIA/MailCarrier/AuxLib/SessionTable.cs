using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace TORVINIA.MailCarrier.AuxLib
{
	/// <summary>
	/// The sessions a running service (SMTPR, POP3, IMAP) has open, as it keeps them in the Status
	/// folder's Session.&lt;service&gt;.txt, one a line: id, client IP, client port, connected,
	/// last request time, user, last request (TAB between, times ISO 8601, UTF-8). A session is
	/// closed by asking the service: a line "id TAB port" in Session.&lt;service&gt;.close,
	/// which the service reads, closes the connection and drops the session from its table.
	/// </summary>
	public class SessionTable
	{
		/// <summary>A session's id.</summary>
		[Serializable]
		public struct GUID
		{
			private Guid _value;

			public GUID(Guid value)
			{
				_value = value;
			}

			public static GUID Parse(string text)
			{
				return new GUID(new Guid(text));
			}

			public override string ToString()
			{
				return _value.ToString();
			}
		}

		public class SessionInfo
		{
			public GUID SessionId;
			public string ClientIP;
			public int Port;
			public DateTime ConnTime;
			public DateTime LastRequestTime;
			public string UserId;
			public string LastRequest;
		}

		private string _path;

		/// <summary>False when the service keeps no session table (it is not running).</summary>
		public bool Open(string server)
		{
			_path = ServiceStatus.GetPath("Session." + server + ".txt");
			return File.Exists(_path);
		}

		public List<SessionInfo> GetSessionInfoList()
		{
			List<SessionInfo> list = new List<SessionInfo>();
			string[] lines;
			using (ServiceStatus.Lock(_path))
				lines = File.ReadAllLines(_path, Encoding.UTF8);
			foreach (string line in lines)
			{
				string[] fields = line.Split(new char[] { '\t' }, 7);
				SessionInfo si = new SessionInfo();
				si.SessionId = GUID.Parse(fields[0]);
				si.ClientIP = fields[1];
				si.Port = int.Parse(fields[2]);
				si.ConnTime = DateTime.Parse(fields[3], CultureInfo.InvariantCulture);
				si.LastRequestTime = DateTime.Parse(fields[4], CultureInfo.InvariantCulture);
				si.UserId = fields[5];
				si.LastRequest = fields[6];
				list.Add(si);
			}
			return list;
		}

		public void CloseSession(GUID sessionId, int port)
		{
			using (ServiceStatus.Lock(_path))
				File.AppendAllText(Path.ChangeExtension(_path, ".close"), sessionId + "\t" + port + "\n");
		}

		public void Close()
		{
		}
	}
}
