using System;
using TORVINIA.MailCarrier.AuxNet;

namespace TORVINIA.MailCarrier.WebSDK.Mail
{
	/// <summary>
	/// A message file, read with AuxMailParser.
	/// </summary>
	public partial class Message
	{
		private string _path;
		private AuxMailParser _parser = new AuxMailParser(true);

		public Message(string path)
		{
			_path = path;
		}

		/// <summary>
		/// Reads the message: its header block only when headerOnly is true. A file that cannot
		/// be read leaves no headers.
		/// </summary>
		public void Load(bool headerOnly)
		{
			_parser.ParseAll(_path, null, null, AuxMailParser.AttachFlag.None, headerOnly);
		}

		/// <summary>The decoded value of the first header of that name; "" when there is none.</summary>
		public string GetHeader(string name)
		{
			return _parser.FindFieldValue(name);
		}
	}
}
