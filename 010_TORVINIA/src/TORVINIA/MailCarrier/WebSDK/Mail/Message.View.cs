using System;
using System.Collections.Generic;
using System.IO;
using TORVINIA.MailCarrier.AuxNet;

namespace TORVINIA.MailCarrier.WebSDK.Mail
{
	/// <summary>A message file read whole, for showing it: headers, bodies and attachments.</summary>
	public partial class Message
	{
		/// <summary>"auto" reads the bodies in the charset they declare; any other name forces it.</summary>
		public string Charset { get; set; } = "auto";

		public string FromName { get { return _parser.FromName ?? ""; } }
		public string FromAddress { get { return _parser.FromAddress ?? ""; } }
		public string Subject { get { return _parser.Subject ?? ""; } }
		public DateTime SentTime { get { return _parser.SentTime; } }
		public string TextBody { get { return _parser.Text ?? ""; } }
		public string HtmlBody { get { return _parser.HtmlText ?? ""; } }
		public Recipient[] To { get; private set; } = new Recipient[0];
		public Recipient[] Cc { get; private set; } = new Recipient[0];
		public Attachment[] Attachments { get; private set; } = new Attachment[0];

		/// <summary>
		/// Reads the whole message and saves its attachments into the web's temp folder, each named
		/// after the message file; LoadFailException when the file cannot be read.
		/// </summary>
		public void Load()
		{
			if (Charset != "auto")
			{
				_parser.TextCharset = Charset;
				_parser.HtmlCharset = Charset;
			}
			if (!File.Exists(_path) || !_parser.ParseAll(_path, GlobalConfig.TempDirectory, Path.GetFileName(_path) + "_", AuxMailParser.AttachFlag.PARSING, false))
				throw new LoadFailException(_path);

			To = ToRecipients(_parser.To);
			Cc = ToRecipients(_parser.Cc);
			List<Attachment> attachments = new List<Attachment>();
			foreach (AuxAttachContent a in _parser.Attachments)
				attachments.Add(new Attachment(a));
			Attachments = attachments.ToArray();
		}

		/// <summary>The file holds no read flag; a held message stays as it was sent.</summary>
		public void SetReadStatus(bool read)
		{
		}

		private static Recipient[] ToRecipients(List<AuxRecipient> list)
		{
			List<Recipient> result = new List<Recipient>();
			foreach (AuxRecipient r in list)
				result.Add(new Recipient(r.Name ?? "", r.Address ?? ""));
			return result.ToArray();
		}
	}

	public class Recipient
	{
		public Recipient(string name, string address)
		{
			Name = name;
			Address = address;
		}

		public string Name { get; private set; }
		public string Address { get; private set; }
	}

	/// <summary>An attachment of a Message: inline parts (BodyAttachment) belong to the HTML body.</summary>
	public class Attachment
	{
		public enum AttachType
		{
			Attachment = 1,
			BodyAttachment = 2,
		}

		internal Attachment(AuxAttachContent content)
		{
			Type = content.Type == AuxAttachContent.AttachType.Inline ? AttachType.BodyAttachment : AttachType.Attachment;
			ContentID = (content.ContentId ?? "").Trim('<', '>');
			FileName = content.FileName ?? "";
			FilePath = content.SaveFileName ?? "";
			Size = content.FileSize;
		}

		public AttachType Type { get; private set; }
		public string ContentID { get; private set; }
		public string FileName { get; private set; }
		/// <summary>The name of the file the attachment was saved into, in the web's temp folder.</summary>
		public string FilePath { get; private set; }
		public long Size { get; private set; }
	}

	/// <summary>The message file could not be read.</summary>
	public class LoadFailException : Exception
	{
		public LoadFailException(string path) : base("cannot read the message " + path)
		{
		}
	}
}
