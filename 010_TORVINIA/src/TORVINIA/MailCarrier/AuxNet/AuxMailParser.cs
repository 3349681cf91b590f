using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using MimeKit;

namespace TORVINIA.MailCarrier.AuxNet
{
    /// <summary>
    /// The rest of the mail parser: reading the message, handing on to MimeKit.
    /// </summary>
    public partial class AuxMailParser
    {
        private bool _support8bitmime;
        private string _fromName;
        private string _fromAddress;
        private string _subject;
        private int _priority;
        private DateTime _sentTime;
        private List<AuxRecipient> _to;
        private List<AuxRecipient> _cc;
        private List<AuxAttachContent> _attachments;
        private string _text;
        private string _htmlText;
        private string _textCharset;
        private string _htmlCharset;
        private string _headerCharset = "";
        private string _forceTextCharset = "";
        private string _forceHtmlCharset = "";

        static AuxMailParser()
        {
            // Code pages Mono lacks (50225, ISO-2022-KR) come from System.Text.Encoding.CodePages.
            Encoding.RegisterProvider(new CodePages());
        }

        /// <summary>
        /// System.Text.Encoding.CodePages' code pages but the system's own (code page 0), which it
        /// looks up through a Windows call that Mono lacks: that one stays Mono's.
        /// </summary>
        private class CodePages : EncodingProvider
        {
            public override Encoding GetEncoding(int codepage)
            {
                return codepage == 0 ? null : CodePagesEncodingProvider.Instance.GetEncoding(codepage);
            }

            public override Encoding GetEncoding(string name)
            {
                return CodePagesEncodingProvider.Instance.GetEncoding(name);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ParseAll(string msgPath, string attachFolder, string prefix, AttachFlag attachFlag, [MarshalAs(UnmanagedType.U1)] bool headerOnly)
        {
            try
            {
                using (FileStream stream = File.OpenRead(msgPath))
                {
                    return Parse(stream, attachFolder, prefix, attachFlag, headerOnly);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// msgData holds the whole message as text.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ParseAllEx(string msgData, string attachFolder, string prefix, AttachFlag attachFlag, [MarshalAs(UnmanagedType.U1)] bool headerOnly)
        {
            try
            {
                return Parse(new MemoryStream(Encoding.UTF8.GetBytes(msgData)), attachFolder, prefix, attachFlag, headerOnly);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the header block only: the sender, recipients, subject, priority and date.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ParseHeader(string msgPath)
        {
            return this.ParseAll(msgPath, null, null, AttachFlag.None, true);
        }

        /// <summary>
        /// The decoded value of the first header of that name ("Date:" or "Date"), or "".
        /// </summary>
        public string FindFieldValue(string fieldName)
        {
            if (_message == null)
                return "";
            int index = _message.Headers.IndexOf(fieldName.Trim().TrimEnd(':'));
            return index < 0 ? "" : _message.Headers[index].Value.Trim();
        }

        public List<AuxRecipient> To
        {
            get
            {
                return _to;
            }
        }

        public List<AuxRecipient> Cc
        {
            get
            {
                return _cc;
            }
        }

        /// <summary>
        /// The Date header in local time; DateTime.MinValue when there is none.
        /// </summary>
        public DateTime SentTime
        {
            get
            {
                return _sentTime;
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
        }

        public string HtmlText
        {
            get
            {
                return _htmlText;
            }
        }

        /// <summary>
        /// Set before parsing, the charset the text body is read in whatever it declares. After
        /// parsing, the charset it was read in ("" when it declared none).
        /// </summary>
        public string TextCharset
        {
            get
            {
                return _textCharset;
            }
            set
            {
                _forceTextCharset = value ?? "";
                _textCharset = _forceTextCharset;
            }
        }

        /// <summary>
        /// As TextCharset, for the HTML body.
        /// </summary>
        public string HtmlCharset
        {
            get
            {
                return _htmlCharset;
            }
            set
            {
                _forceHtmlCharset = value ?? "";
                _htmlCharset = _forceHtmlCharset;
            }
        }

        /// <summary>
        /// The charset of 8-bit header text that is not UTF-8; empty means code page 949.
        /// </summary>
        public string HeaderCharset
        {
            get
            {
                return _headerCharset;
            }
            set
            {
                _headerCharset = value ?? "";
            }
        }

        public List<AuxAttachContent> Attachments
        {
            get
            {
                return _attachments;
            }
        }

        protected void UnInit()
        {
            _message = null;
        }

        /// <summary>
        /// Empties what the last parse found; the charsets set by the caller stay.
        /// </summary>
        private void Clear()
        {
            _message = null;
            _fromName = "";
            _fromAddress = "";
            _subject = "";
            _priority = (int)AuxMailMaker.PriorityType.Normal;
            _sentTime = DateTime.MinValue;
            _to = new List<AuxRecipient>();
            _cc = new List<AuxRecipient>();
            _attachments = new List<AuxAttachContent>();
            _text = "";
            _htmlText = "";
            _textCharset = _forceTextCharset;
            _htmlCharset = _forceHtmlCharset;
        }

        private bool Parse(Stream stream, string attachFolder, string prefix, AttachFlag attachFlag, bool headerOnly)
        {
            Clear();

            // 8-bit header text is read as UTF-8 when it is valid UTF-8, else in CharsetEncoding.
            ParserOptions options = ParserOptions.Default.Clone();
            options.CharsetEncoding = GetEncoding(_headerCharset) ?? Encoding.GetEncoding(949);
            MimeParser parser = new MimeParser(options, stream);
            MimeMessage msg = headerOnly ? new MimeMessage(parser.ParseHeaders()) : parser.ParseMessage();

            foreach (MailboxAddress from in msg.From.Mailboxes)
            {
                _fromName = from.Name ?? "";
                _fromAddress = from.Address ?? "";
                break;
            }
            AddRecipients(_to, msg.To);
            AddRecipients(_cc, msg.Cc);
            _subject = msg.Subject ?? "";
            _priority = GetPriority(msg.Headers);
            if (msg.Headers.Contains(HeaderId.Date) && msg.Date != DateTimeOffset.MinValue)
                _sentTime = msg.Date.LocalDateTime;
            _message = msg;
            if (headerOnly)
                return true;

            // The first text/plain and text/html parts that are not attachments are the bodies;
            // every other part is an attachment. Attached messages are not looked into.
            bool textFound = false;
            bool htmlFound = false;
            int index = 0;
            foreach (MimeEntity entity in msg.BodyParts)
            {
                TextPart textPart = entity as TextPart;
                if (textPart != null && !textPart.IsAttachment && textPart.IsPlain && !textFound)
                {
                    _text = GetText(textPart, _forceTextCharset, out _textCharset);
                    textFound = true;
                }
                else if (textPart != null && !textPart.IsAttachment && textPart.IsHtml && !htmlFound)
                {
                    _htmlText = GetText(textPart, _forceHtmlCharset, out _htmlCharset);
                    htmlFound = true;
                }
                else if ((attachFlag & AttachFlag.PARSING) != 0)
                    AddAttachment(entity, ++index, attachFolder, prefix ?? "", attachFlag);
            }
            return true;
        }

        private static void AddRecipients(List<AuxRecipient> list, InternetAddressList addresses)
        {
            foreach (MailboxAddress mailbox in addresses.Mailboxes)
            {
                AuxRecipient rcpt = new AuxRecipient();
                rcpt.Name = mailbox.Name ?? "";
                rcpt.Address = mailbox.Address ?? "";
                list.Add(rcpt);
            }
        }

        /// <summary>
        /// The values of AuxMailMaker.PriorityType: X-Priority 1-2 is High (1), 3 Normal (3), 4-5
        /// Low (5). Without X-Priority, Importance: high or low decides. Otherwise Normal.
        /// </summary>
        private static int GetPriority(HeaderList headers)
        {
            string value = (headers[HeaderId.XPriority] ?? "").Trim();
            if (value.Length > 0 && value[0] >= '1' && value[0] <= '5')
            {
                int level = value[0] - '0';
                return (int)(level < 3 ? AuxMailMaker.PriorityType.High : level > 3 ? AuxMailMaker.PriorityType.Low : AuxMailMaker.PriorityType.Normal);
            }
            value = (headers[HeaderId.Importance] ?? "").Trim().ToLowerInvariant();
            if (value == "high")
                return (int)AuxMailMaker.PriorityType.High;
            if (value == "low")
                return (int)AuxMailMaker.PriorityType.Low;
            return (int)AuxMailMaker.PriorityType.Normal;
        }

        /// <summary>
        /// Reads the part in the forced charset, else in the one it declares. Without a charset
        /// that can be read, UTF-8 when the bytes are valid UTF-8, else code page 949.
        /// </summary>
        private static string GetText(TextPart part, string forceCharset, out string charset)
        {
            charset = forceCharset != "" ? forceCharset : part.ContentType.Charset ?? "";
            Encoding encoding = GetEncoding(charset);
            if (encoding != null)
                return part.GetText(encoding);

            MemoryStream content = new MemoryStream();
            if (part.Content != null)
                part.Content.DecodeTo(content);
            try
            {
                return new UTF8Encoding(false, true).GetString(content.ToArray());
            }
            catch (DecoderFallbackException)
            {
                return Encoding.GetEncoding(949).GetString(content.ToArray());
            }
        }

        private static Encoding GetEncoding(string charset)
        {
            if (string.IsNullOrEmpty(charset))
                return null;
            try
            {
                return Encoding.GetEncoding(charset);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Lists one attachment and saves it under attachFolder unless the folder is empty or the
        /// flag is ATTACH_NOSAVE: ATTACH_FILENAME saves it as prefix + file name, CREATE_FOLDER as
        /// prefix\file name, ATTACH_NAMEMANGLING as prefix + number + extension. SaveFileName is
        /// the saved name relative to attachFolder. A part without a file name is named
        /// "attach" + number + the extension of its type.
        /// </summary>
        private void AddAttachment(MimeEntity entity, int index, string attachFolder, string prefix, AttachFlag attachFlag)
        {
            MemoryStream content = new MemoryStream();
            MimePart part = entity as MimePart;
            MessagePart message = entity as MessagePart;
            if (part != null && part.Content != null)
                part.Content.DecodeTo(content);
            else if (message != null && message.Message != null)
                message.Message.WriteTo(content);

            string name = entity.ContentDisposition != null ? entity.ContentDisposition.FileName : null;
            if (string.IsNullOrEmpty(name))
                name = entity.ContentType.Name;
            if (string.IsNullOrEmpty(name))
            {
                string extension;
                name = "attach" + index + (MimeTypes.TryGetExtension(entity.ContentType.MimeType, out extension) ? extension : ".dat");
            }

            AuxAttachContent attach = new AuxAttachContent();
            attach.FileName = name;
            attach.ContentType = entity.ContentType.MimeType;
            attach.ContentId = entity.ContentId ?? "";
            attach.FileSize = (int)content.Length;
            // Inline: so marked, or unmarked with a Content-ID (the pictures of an HTML body).
            if ((attachFlag & AttachFlag.ATYPE) != 0 && (entity.ContentDisposition != null
                ? entity.ContentDisposition.Disposition.Equals(ContentDisposition.Inline, StringComparison.OrdinalIgnoreCase)
                : entity.ContentId != null))
                attach.Type = AuxAttachContent.AttachType.Inline;

            AttachFlag saveFlag = attachFlag & AttachFlag.ATTACH_NOSAVE;
            if (!string.IsNullOrEmpty(attachFolder) && saveFlag != AttachFlag.ATTACH_NOSAVE)
            {
                // The name comes from the message: only its last part is taken, so nothing in it
                // leads out of the folder.
                string fileName = name.Substring(name.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
                foreach (char c in Path.GetInvalidFileNameChars())
                    fileName = fileName.Replace(c, '_');

                string saveName;
                if (saveFlag == AttachFlag.CREATE_FOLDER)
                {
                    Directory.CreateDirectory(Path.Combine(attachFolder, prefix));
                    saveName = Path.Combine(prefix, fileName);
                }
                else if (saveFlag == AttachFlag.ATTACH_NAMEMANGLING)
                    saveName = prefix + index + Path.GetExtension(fileName);
                else
                    saveName = prefix + fileName;
                File.WriteAllBytes(Path.Combine(attachFolder, saveName), content.ToArray());
                attach.SaveFileName = saveName;
            }
            _attachments.Add(attach);
        }
    }
}
