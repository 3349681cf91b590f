using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace TORVINIA.MailCarrier.AuxLib
{
	/// <summary>
	/// The real-time log the running services keep: their latest events, oldest first, in the
	/// Status folder's RtLog.txt, one a line ("time TAB server type TAB message", UTF-8). Read it
	/// between Lock and Unlock, so a service does not rewrite it meanwhile.
	/// </summary>
	public class RtLog
	{
		public enum ServerType
		{
			SMTPR,
			SMTPS,
			POP3,
			IMAP,
		}

		/// <summary>Where the next item starts in the log.</summary>
		public class RtLogPos
		{
			public long Offset;
		}

		public class RtLogItem
		{
			public DateTime Date;
			public ServerType ServerType;
			public string Message;
		}

		private string _path;
		private FileStream _file;
		private FileStream _lock;

		/// <summary>False when no service keeps a log here.</summary>
		public bool Open()
		{
			_path = ServiceStatus.GetPath("RtLog.txt");
			try
			{
				_file = new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
				return true;
			}
			catch (IOException)
			{
				return false;
			}
		}

		public void Lock()
		{
			_lock = ServiceStatus.Lock(_path);
		}

		public void Unlock()
		{
			_lock.Close();
			_lock = null;
		}

		public bool GetFirstLogItem(ref RtLogPos pos, ref RtLogItem item)
		{
			pos.Offset = 0;
			return GetNextLogItem(ref pos, ref item);
		}

		/// <summary>The item at pos, and pos moved past it; false at the end of the log.</summary>
		public bool GetNextLogItem(ref RtLogPos pos, ref RtLogItem item)
		{
			_file.Position = pos.Offset;
			MemoryStream line = new MemoryStream();
			int b;
			while ((b = _file.ReadByte()) >= 0 && b != '\n')
				line.WriteByte((byte)b);
			if (b < 0)
				return false;
			pos.Offset = _file.Position;

			string[] fields = Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r').Split(new char[] { '\t' }, 3);
			item.Date = DateTime.Parse(fields[0], CultureInfo.InvariantCulture);
			item.ServerType = (ServerType)Enum.Parse(typeof(ServerType), fields[1]);
			item.Message = fields[2];
			return true;
		}

		public void Close()
		{
			_file.Close();
		}
	}
}
