/*
 * Builds MIME messages with MimeKit and saves them to a file, and holds the plain data classes for
 * recipients, source files and attachment records. Callers fill an AuxMailMaker through its
 * properties, list getters and AddExtHeader, then call CreateSaveMsg. CreateSaveMsg checks the
 * sender and recipients, resolves the charset, sets the headers, nests the body in
 * multipart/related, multipart/alternative and multipart/mixed as needed, and writes the result.
 * Failures come back as false, with LastErrorCode and LastErrorDesc set, rather than as
 * exceptions. Reset restores the defaults, so one maker can build several messages in turn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using MimeKit;
using MimeKit.Utils;

namespace TORVINIA.MailCarrier.AuxNet
{
    /// <summary>
    /// One recipient: an address and a display name. The one-argument constructor sets the name to
    /// an empty string, while the parameterless one leaves both fields null until the properties
    /// are set.
    /// </summary>
    public class AuxRcpt
    {
        private string _name;

        private string _address;

        public AuxRcpt(string address, string name)
        {
            _name = name;
            _address = address;
        }

        public AuxRcpt(string address)
        {
            _name = "";
            _address = address;
        }

        public AuxRcpt()
        {
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
            }
        }
    }

    /// <summary>
    /// Names a file to embed or attach by its path; the file is read only when CreateSaveMsg runs.
    /// CreateFilePart replaces an empty or null display name and MIME type with defaults, so both
    /// the shorter constructors, which store empty strings, and the parameterless one, which leaves
    /// nulls, get them.
    /// </summary>
    public class AuxAttachFile
    {
        protected string _filePath;
        protected string _dispName;
        protected string _mimeType;
        protected string _addCntTypeAttr;



        public AuxAttachFile(string filePath, string dispName, string mimeType, string addCntTypeAttr)
        {
            _filePath = filePath;
            _dispName = dispName;
            _mimeType = mimeType;
            _addCntTypeAttr = addCntTypeAttr;
        }

        public AuxAttachFile(string filePath, string dispName, string mimeType)
        {
            _addCntTypeAttr = "";

            _filePath = filePath;
            _dispName = dispName;
            _mimeType = mimeType;
        }

        public AuxAttachFile(string filePath, string dispName)
        {
            _mimeType = "";
            _addCntTypeAttr = "";

            _filePath = filePath;
            _dispName = dispName;
        }

        public AuxAttachFile()
        {
        }

        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                _filePath = value;
            }
        }

        public string DispName
        {
            get
            {
                return _dispName;
            }
            set
            {
                _dispName = value;
            }
        }

        public string MimeType
        {
            get
            {
                return _mimeType;
            }
            set
            {
                _mimeType = value;
            }
        }

        public string AdditionalContentTypeAttribute
        {
            get
            {
                return _addCntTypeAttr;
            }
            set
            {
                _addCntTypeAttr = value;
            }
        }
    }

    /// <summary>
    /// Mail 내용을 만들어내는 클래스입니다.
    /// </summary>
    public class AuxMailMaker : IDisposable
    {
        /// <summary>
        /// Text gives a text/plain body and Html a text/html one; HTML is another name for the same
        /// value.
        /// </summary>
        public enum BodyFormatType
        {
            Text,
            Html,
            HTML = Html,
        }

        /// <summary>
        /// Applies to the text parts only; attached and related files are always Base64.
        /// </summary>
        public enum EncodingType
        {
            Base64,
            QuotedPrintable,
            En8Bit,
        }

        /// <summary>
        /// CreateSaveMsg sets these; Sucess, value 0, is also what Reset and the start of each
        /// CreateSaveMsg call store.
        /// </summary>
        public enum ErrorCode
        {
            Sucess,
            NoFrom,
            NoRcpts,
            InvalidExtHeader,
            NoSupportCharset,
            NotFoundFile,
            InvalidInputData,
            UnknownError,
        }

        /// <summary>
        /// The numeric value is written as the X-Priority header, so High gives "1", Normal "3" and
        /// Low "5".
        /// </summary>
        public enum PriorityType
        {
            High = 1,
            Normal = 3,
            Low = 5,
        }

        protected string _alterBody;
        protected string _alterBodyContentType;
        protected BodyFormatType _bodyFormat;
        protected string _charset;
        protected EncodingType _encoding;
        protected ErrorCode _lastErrorCode;
        protected string _lastErrorDesc;
        protected string _body;
        protected PriorityType _priority;
        protected string _replyTo;
        protected string _replyToName;
        protected DateTime _scheduleTime;
        protected string _readNotificationAddress;
        protected string _fromName;
        protected string _fromAddress;
        protected string _subject;
        protected List<AuxAttachFile> _attachFiles;
        protected List<AuxAttachFile> _relateFiles;
        protected List<AuxRcpt> _to;
        protected List<AuxRcpt> _cc;
        protected Dictionary<string, string> _extHeaders;
        /// <summary>
        /// DateTime.MinValue, which a new maker starts with, means the current time. Reset does not
        /// touch this field, so a date set once stays for later messages from the same maker.
        /// </summary>
        protected DateTime _dateHeader;

        /// <summary>
        /// Used as FormatOptions.International when the message is written.
        /// </summary>
        protected bool _supportUtf8Header;
        protected string _out;



        /// <summary>
        /// Runs once, before the first instance or static use, so Encoding.GetEncoding in
        /// CreateSaveMsg can find code-page charsets; without it such a Charset fails with
        /// NoSupportCharset.
        /// </summary>
        static AuxMailMaker()
        {
            // Code pages Mono lacks (50225, ISO-2022-KR) come from System.Text.Encoding.CodePages.
            System.Text.Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// AuxMailMaker를 초기화합니다.
        /// </summary>
        /// <param name="supportUtf8Header">UTF-8 헤더 지원여부</param>
        public AuxMailMaker(bool supportUtf8Header)
        {
            this._supportUtf8Header = supportUtf8Header;
            // Init creates the collections, which Reset then clears and fills with defaults;
            // neither of them touches the UTF-8 header flag set just above.
            this.Init();
        }

        /// <summary>
        /// AuxMailMaker를 초기화합니다.
        /// </summary>
        public AuxMailMaker()
        {
            this._supportUtf8Header = false;
            this.Init();
        }

        /// <summary>
        /// This method and the next one only call UnInit, whose body is empty.
        /// </summary>
        [SecurityCritical]
        private void __dtor_AuxNet_AuxMailMaker__()
        {
            this.UnInit();
        }

        [SecurityCritical]
        private void __dtor_AuxNet_AuxMailMaker___0()
        {
            this.UnInit();
        }

        /// <summary>
        /// 본문을 대체할 내용을 지정합니다. 빈 경우 Body를 사용합니다.
        /// </summary>
        public string AlterBody
        {
            get
            {
                return _alterBody;
            }
            set
            {
                _alterBody = value;
            }
        }

        /// <summary>
        /// AlterBody를 사용하는 경우 AlterBody의 Content-Type 헤더로 사용합니다.
        /// AlterBody를 지정하는 경우 반드시 이 속성도 올바른 값을 지정해야 합니다.
        /// </summary>
        public string AlterBodyContentType
        {
            get
            {
                return _alterBodyContentType;
            }
            set
            {
                _alterBodyContentType = value;
            }
        }

        /// <summary>
        /// 본문의 형식을 지정합니다
        /// </summary>
        public BodyFormatType BodyFormat
        {
            get
            {
                return _bodyFormat;
            }
            set
            {
                _bodyFormat = value;
            }
        }

        /// <summary>
        /// 메일에 사용하 charset을 지정합니다
        /// </summary>
        public string Charset
        {
            get
            {
                return _charset;
            }
            set
            {
                // An empty string means UTF-8. Any other name goes to Encoding.GetEncoding, and an
                // unknown one makes CreateSaveMsg fail with NoSupportCharset.
                _charset = value;
            }
        }

        /// <summary>
        /// 본문의 인코딩 방식을 지정합니다. Base64, QuotedPrintable, 8Bit
        /// </summary>
        public EncodingType Encoding
        {
            get
            {
                return _encoding;
            }
            set
            {
                _encoding = value;
            }
        }

        /// <summary>
        /// 마지막으로 발생한 오류코드를 나타냅니다.
        /// </summary>
        public ErrorCode LastErrorCode
        {
            get
            {
                return _lastErrorCode;
            }
            set
            {
                _lastErrorCode = value;
            }
        }

        /// <summary>
        /// 마지막에 발생한 오류에 대한 문자열 형태의 설명 정보 입니다.
        /// </summary>
        public string LastErrorDesc
        {
            get
            {
                return _lastErrorDesc;
            }
            set
            {
                _lastErrorDesc = value;
            }
        }

        /// <summary>
        /// 메일 본문 내용을 지정합니다.
        /// </summary>
        public string Body
        {
            get
            {
                return _body;
            }
            set
            {
                _body = value;
            }
        }

        /// <summary>
        /// 중요도를 지정합니다.
        /// </summary>
        public PriorityType Priority
        {
            get
            {
                return _priority;
            }
            set
            {
                _priority = value;
            }
        }


        /// <summary>
        /// 답장 받을 이메일 주소를 지정합니다.
        /// </summary>
        public string ReplyTo
        {
            get
            {
                return _replyTo;
            }
            set
            {
                // Only an empty string leaves the Reply-To header out; when it is written,
                // ReplyToName is used with it.
                _replyTo = value;
            }
        }

        /// <summary>
        /// 답장 받을 이메일 주소 옆 괄호안에 들어가는 문자열(이름) 입니다.
        /// </summary>
        public string ReplyToName
        {
            get
            {
                return _replyToName;
            }
            set
            {
                _replyToName = value;
            }
        }

        /// <summary>
        ///  예약 시간을 지정합니다
        /// </summary>
        public DateTime ScheduleTime
        {
            get
            {
                return _scheduleTime;
            }
            set
            {
                _scheduleTime = value;
            }
        }

        /// <summary>
        /// Mail 수신 확인을 요청할 주소를 지정합니다
        /// </summary>
        public string ReadNotificationAddress
        {
            get
            {
                return _readNotificationAddress;
            }
            set
            {
                // An empty string leaves out the Disposition-Notification-To header; any other
                // value is written as given.
                _readNotificationAddress = value;
            }
        }

        /// <summary>
        /// 발송자 이름을 지정합니다.
        /// </summary>
        public string FromName
        {
            get
            {
                return _fromName;
            }
            set
            {
                _fromName = value;
            }
        }

        /// <summary>
        /// 발송자 이메일 주소를 지정합니다.
        /// </summary>
        public string FromAddress
        {
            get
            {
                return _fromAddress;
            }
            set
            {
                _fromAddress = value;
            }
        }

        /// <summary>
        /// 제목을 지정합니다.
        /// </summary>
        public string Subject
        {
            get
            {
                return _subject;
            }
            set
            {
                _subject = value;
            }
        }

        /// <summary>
        /// AttachFile 목록
        /// </summary>
        public List<AuxAttachFile> AttachFiles
        {
            get
            {
                // Returns the live list, so callers add files to it directly; Reset clears it in
                // place.
                return _attachFiles;
            }
        }

        /// <summary>
        /// RelateFile 목록
        /// </summary>
        public List<AuxAttachFile> RelateFiles
        {
            get
            {
                // When the message is built, each quoted occurrence in Body of a file's name from
                // this list is rewritten to a cid: reference.
                return _relateFiles;
            }
        }

        /// <summary>
        /// To
        /// </summary>
        public List<AuxRcpt> To
        {
            get
            {
                // CreateSaveMsg needs at least one recipient in To and Cc taken together.
                return _to;
            }
        }

        /// <summary>
        /// CC
        /// </summary>
        public List<AuxRcpt> Cc
        {
            get
            {
                return _cc;
            }
        }

        /// <summary>
        /// (입력) Date 헤더값을 지정
        /// </summary>
        public DateTime DateHeader
        {
            get
            {
                return _dateHeader;
            }
            set
            {
                _dateHeader = value;
            }
        }

        /// <summary>
        /// 사용자가 정의한 추가 헤더를 지정합니다.
        /// </summary>
        public void AddExtHeader(string name, string value)
        {
            // Setting the same name again replaces its value. Keys are compared case-sensitively.
            // These headers are applied after the standard ones, so one named Subject replaces the
            // subject. Reset removes them all and adds X-Mailer back.
            _extHeaders[name] = value;
        }

        /// <summary>
        /// 메일을 만들어 path에 저장합니다. size에는 저장된 파일의 크기가 들어갑니다.
        /// On failure LastErrorCode and LastErrorDesc tell why, and false is returned.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool CreateSaveMsg(string path, ref int size)
        {
            // Clearing the error state first means a successful call always leaves Sucess and an
            // empty description. The output file is opened only in the last step, so a failure in
            // any earlier step leaves the path untouched.
            _lastErrorCode = AuxMailMaker.ErrorCode.Sucess;
            _lastErrorDesc = "";

            if (string.IsNullOrEmpty(_fromAddress))
                return SetError(AuxMailMaker.ErrorCode.NoFrom, "No sender address");
            // To and Cc are counted together, so one address in either list is enough.
            if (_to.Count + _cc.Count == 0)
                return SetError(AuxMailMaker.ErrorCode.NoRcpts, "No recipients");

            // An empty Charset means UTF-8. ISO-2022-KR is a body charset whose header name is
            // euc-kr, so the headers are encoded in that.
            System.Text.Encoding charset;
            System.Text.Encoding headerCharset;
            try
            {
                charset = System.Text.Encoding.GetEncoding(!string.IsNullOrEmpty(_charset) ? _charset : "utf-8");
                // For an encoding whose two names agree, such as utf-8, the same object serves
                // both; otherwise the encoding is looked up again by its header name.
                headerCharset = charset.HeaderName != charset.BodyName ? System.Text.Encoding.GetEncoding(charset.HeaderName) : charset;
            }
            catch (Exception ex)
            {
                return SetError(AuxMailMaker.ErrorCode.NoSupportCharset, ex.Message);
            }

            MimeMessage msg = new MimeMessage();
            try
            {
                // Names are encoded in the header charset when they are not plain ASCII; anything
                // these constructors throw is reported as InvalidInputData.
                msg.From.Add(new MailboxAddress(headerCharset, _fromName, _fromAddress));
                foreach (AuxRcpt rcpt in _to)
                    msg.To.Add(new MailboxAddress(headerCharset, rcpt.Name, rcpt.Address));
                foreach (AuxRcpt rcpt in _cc)
                    msg.Cc.Add(new MailboxAddress(headerCharset, rcpt.Name, rcpt.Address));
                if (_replyTo != "")
                    msg.ReplyTo.Add(new MailboxAddress(headerCharset, _replyToName, _replyTo));
                if (_readNotificationAddress != "")
                    msg.Headers.Replace(HeaderId.DispositionNotificationTo, _readNotificationAddress);
            }
            catch (Exception ex)
            {
                return SetError(AuxMailMaker.ErrorCode.InvalidInputData, ex.Message);
            }
            // The subject is encoded with the header charset when it holds non-ASCII text. On the
            // next line, a DateHeader of kind Utc keeps offset zero, while local or unspecified
            // values take the machine's offset.
            msg.Headers.Replace(HeaderId.Subject, headerCharset, _subject);
            // A DateHeader never set means now.
            msg.Date = _dateHeader != DateTime.MinValue ? new DateTimeOffset(_dateHeader) : DateTimeOffset.Now;
            msg.Headers.Replace(HeaderId.XPriority, ((int)_priority).ToString());
            try
            {
                // Extension headers come after the standard ones, so one with the same name as
                // Subject or X-Priority replaces the value set above; a name MimeKit rejects is
                // reported as InvalidExtHeader.
                foreach (KeyValuePair<string, string> extHeader in _extHeaders)
                    msg.Headers.Replace(extHeader.Key, headerCharset, extHeader.Value);
            }
            catch (Exception ex)
            {
                return SetError(AuxMailMaker.ErrorCode.InvalidExtHeader, ex.Message);
            }

            try
            {
                // Related files (multipart/related) are the pictures of an HTML body: the body's
                // src="name" becomes src="cid:id". AlterBody is the other rendition
                // (multipart/alternative, the body last); attachments make multipart/mixed.
                string body = _body;
                List<MimePart> relateParts = new List<MimePart>();
                foreach (AuxAttachFile file in _relateFiles)
                {
                    // Each related file becomes an inline part with a new Content-ID. If its name
                    // is logo.png, every "logo.png" in the body, quotes included, becomes "cid:"
                    // plus that ID; mentions without quotes stay as they are.
                    MimePart part = CreateFilePart(file, ContentDisposition.Inline);
                    part.ContentId = MimeUtils.GenerateMessageId();
                    body = body.Replace("\"" + part.FileName + "\"", "\"cid:" + part.ContentId + "\"");
                    relateParts.Add(part);
                }

                // The main text uses the rewritten body, with the subtype taken from BodyFormat.
                MimeEntity entity = CreateTextPart(_bodyFormat == AuxMailMaker.BodyFormatType.Html ? "html" : "plain", charset, body);
                // The body text is added first, so it becomes the root part that the related files
                // hang from.
                if (relateParts.Count > 0)
                {
                    MultipartRelated related = new MultipartRelated();
                    related.Add(entity);
                    foreach (MimePart part in relateParts)
                        related.Add(part);
                    entity = related;
                }
                if (_alterBody != "")
                {
                    // Without AlterBodyContentType the alternative is the other of text and HTML.
                    string alterType = _alterBodyContentType != "" ? ContentType.Parse(_alterBodyContentType).MediaSubtype
                        : _bodyFormat == AuxMailMaker.BodyFormatType.Html ? "plain" : "html";
                    // Only the subtype of AlterBodyContentType is used: "text/html;
                    // charset=euc-kr" gives html, and the text is still encoded with the message
                    // charset, not the one named there.
                    MultipartAlternative alternative = new MultipartAlternative();
                    alternative.Add(CreateTextPart(alterType, charset, _alterBody));
                    alternative.Add(entity);
                    entity = alternative;
                }
                // Attachments wrap everything built so far, so a message with all three kinds
                // nests as mixed, then alternative, then related.
                if (_attachFiles.Count > 0)
                {
                    Multipart mixed = new Multipart("mixed");
                    mixed.Add(entity);
                    foreach (AuxAttachFile file in _attachFiles)
                        mixed.Add(CreateFilePart(file, ContentDisposition.Attachment));
                    entity = mixed;
                }
                msg.Body = entity;
            }
            catch (FileNotFoundException ex)
            {
                // A missing file or folder in either file list is reported as NotFoundFile; other
                // build failures, such as an AlterBodyContentType that cannot be parsed, become
                // InvalidInputData.
                return SetError(AuxMailMaker.ErrorCode.NotFoundFile, ex.Message);
            }
            catch (DirectoryNotFoundException ex)
            {
                return SetError(AuxMailMaker.ErrorCode.NotFoundFile, ex.Message);
            }
            catch (Exception ex)
            {
                return SetError(AuxMailMaker.ErrorCode.InvalidInputData, ex.Message);
            }

            try
            {
                // Default is cloned so the shared options object stays unchanged. Dos gives CRLF
                // line ends, and International allows raw UTF-8 in headers when the maker was
                // created with UTF-8 header support.
                FormatOptions options = FormatOptions.Default.Clone();
                options.NewLineFormat = NewLineFormat.Dos;
                options.International = _supportUtf8Header;
                // FileMode.Create replaces an existing file of that name; a missing folder or a
                // denied path is reported as UnknownError.
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    msg.WriteTo(options, fs);
                    // The length is read after writing, while the stream is still open, and cast
                    // to int, so it is exact only up to int.MaxValue bytes.
                    size = (int)fs.Length;
                }
            }
            catch (Exception ex)
            {
                return SetError(AuxMailMaker.ErrorCode.UnknownError, ex.Message);
            }
            return true;
        }

        /// <summary>
        /// Returns false so each check can end with return SetError(...).
        /// </summary>
        private bool SetError(ErrorCode code, string desc)
        {
            _lastErrorCode = code;
            _lastErrorDesc = desc;
            return false;
        }

        /// <summary>
        /// The text is labelled with the charset's body name (iso-2022-kr, not its header name).
        /// </summary>
        private TextPart CreateTextPart(string subtype, System.Text.Encoding charset, string text)
        {
            TextPart part = new TextPart(subtype);
            part.SetText(charset, text);
            part.ContentType.Charset = charset.BodyName;
            // Base64 and QuotedPrintable map directly; En8Bit, the only other value, gives 8bit.
            part.ContentTransferEncoding = _encoding == AuxMailMaker.EncodingType.Base64 ? ContentEncoding.Base64
                : _encoding == AuxMailMaker.EncodingType.QuotedPrintable ? ContentEncoding.QuotedPrintable : ContentEncoding.EightBit;
            return part;
        }

        /// <summary>
        /// DispName defaults to the file's own name, MimeType to the type of its extension.
        /// AdditionalContentTypeAttribute holds name=value pairs separated by ';'.
        /// </summary>
        private static MimePart CreateFilePart(AuxAttachFile file, string disposition)
        {
            string name = !string.IsNullOrEmpty(file.DispName) ? file.DispName : Path.GetFileName(file.FilePath);
            MimePart part = new MimePart(!string.IsNullOrEmpty(file.MimeType) ? file.MimeType : MimeTypes.GetMimeType(name));
            // The whole file is read into memory while the message is built; a missing file throws
            // FileNotFoundException, which CreateSaveMsg reports as NotFoundFile.
            part.Content = new MimeContent(new MemoryStream(File.ReadAllBytes(file.FilePath)));
            part.ContentDisposition = new ContentDisposition(disposition);
            part.FileName = name;
            part.ContentTransferEncoding = ContentEncoding.Base64;
            // For example, format=flowed; name="a b.txt" sets format to flowed and name to a
            // b.txt. Pieces with no '=' or with '=' first are skipped, and so is the single empty
            // piece from an empty or null value; a repeated name keeps its last value.
            foreach (string attr in (file.AdditionalContentTypeAttribute ?? "").Split(';'))
            {
                int eq = attr.IndexOf('=');
                if (eq > 0)
                    part.ContentType.Parameters[attr.Substring(0, eq).Trim()] = attr.Substring(eq + 1).Trim().Trim('"');
            }
            return part;
        }

        /// <summary>
        /// 모든 값을 기본값으로 초기화합니다.
        /// </summary>
        public void Reset()
        {
            // Every field except the date header and the UTF-8 flag gets its default here.
            _alterBody = "";
            _alterBodyContentType = "";
            _bodyFormat = AuxMailMaker.BodyFormatType.Text;
            _charset = "";
            _encoding = AuxMailMaker.EncodingType.Base64;
            _lastErrorCode = AuxMailMaker.ErrorCode.Sucess;
            _lastErrorDesc = "";
            _priority = AuxMailMaker.PriorityType.Normal;
            _replyTo = "";
            _replyToName = "";
            // Day and month are both 1, so this parse gives 1 January 1900 whatever the culture's
            // date order.
            _scheduleTime = DateTime.Parse("1/1/1900 00:00:00");
            _readNotificationAddress = "";
            _fromName = "";
            _fromAddress = "";
            _subject = "";
            _body = "";

            // The lists are cleared rather than replaced, so references taken earlier from
            // AttachFiles, To and the other getters stay valid and see the empty lists.
            _attachFiles.Clear();
            _relateFiles.Clear();
            _to.Clear();
            _cc.Clear();
            _extHeaders.Clear();
            
            // The default X-Mailer goes back in after the clear, and AddExtHeader can replace it.
            _extHeaders["X-Mailer"] = "MailCarrier Mail Server";
            _out = "";
        }

        protected void Init()
        {
            // Must run before Reset, which calls Clear on these collections; the capacities are
            // only starting sizes.
            _attachFiles = new List<AuxAttachFile>(1);
            _relateFiles = new List<AuxAttachFile>(1);
            _to = new List<AuxRcpt>(1);
            _cc = new List<AuxRcpt>(1);
            _extHeaders = new Dictionary<string, string>(10);

            Reset();
        }

        protected void UnInit()
       {
       }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (!disposing)
            {
                this.UnInit();
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// A recipient whose constructor sets both name and address to empty strings, so neither starts
    /// null.
    /// </summary>
    public class AuxRecipient
    {
        private string _name;
        private string _address;

        public AuxRecipient()
        {
            _name = "";
            _address = "";
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
            }
        }
    }


    public class AuxAttachContent
    {
        public enum AttachType
        {
            Attachment = 1,
            Inline = 2,
            INLINE = Inline,
        }

        private AttachType _attachType;
        private string _contentId;
        private string _contentType;
        private string _fileName;
        private string _saveFileName;
        private int _fileSize;
        private bool _deleted;
        private int _beginPos;
        private int _endPos;

        /// <summary>
        /// A new record is an attachment with empty strings, not deleted, a size of 0, and both
        /// positions at -1.
        /// </summary>
        public AuxAttachContent()
        {
            _attachType = AuxAttachContent.AttachType.Attachment;
            _contentId = "";
            _contentType = "";
            _fileName = "";
            _saveFileName = "";
            _deleted = false;
            _endPos = -1;
            _beginPos = -1;
        }

        public AttachType Type
        {
            get
            {
                return _attachType;
            }
            set
            {
                _attachType = value;
            }
        }

        public string ContentId
        {
            get
            {
                return _contentId;
            }
            set
            {
                _contentId = value;
            }
        }

        public string ContentType
        {
            get
            {
                return _contentType;
            }
            set
            {
                _contentType = value;
            }
        }

        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }

        public string SaveFileName
        {
            get
            {
                return _saveFileName;
            }
            set
            {
                _saveFileName = value;
            }
        }

        public int FileSize
        {
            get
            {
                return _fileSize;
            }
            set
            {
                _fileSize = value;
            }
        }

        public bool Deleted
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _deleted;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                _deleted = value;
            }
        }

        public int BeginPos
        {
            get
            {
                return _beginPos;
            }
            set
            {
                _beginPos = value;
            }
        }

        public int EndPos
        {
            get
            {
                return _endPos;
            }
            set
            {
                _endPos = value;
            }
        }
    }


    /// <summary>
    /// Mail 파서 클래스입니다.
    /// </summary>
    public partial class AuxMailParser : IDisposable
    {
        /// <summary>
        /// The values run 0 to 3 in declaration order; they name how an attachment is saved
        /// (the low two bits). PARSING and ATYPE are added to them as flags: PARSING lists the
        /// attachments (and saves them), ATYPE tells inline parts from attached ones.
        /// </summary>
        [Flags]
        public enum AttachFlag
        {
            ATTACH_FILENAME,
            CREATE_FOLDER,
            ATTACH_NAMEMANGLING,
            ATTACH_NOSAVE,
            None = ATTACH_FILENAME,
            /// <summary>
            /// For example, CREATE_FOLDER | PARSING is 5; masking with 3 gives 1, which is
            /// CREATE_FOLDER, and bit 4 marks parsing.
            /// </summary>
            PARSING = 4,
            ATYPE = 8,
        }

        public AuxMailParser(bool support8bitmime)
        {
            _message = null;
            Init(support8bitmime);
        }

        public AuxMailParser()
        {
            _message = null;
            Init(false);
        }

        [SecurityCritical]
        private void __dtor_AuxNet_AuxMailParser__()
        {
            this.UnInit();
        }

        [SecurityCritical]
        private void __dtor_AuxNet_AuxMailParser___0()
        {
            this.UnInit();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ParseAll(string msgPath, string attachFolder, string prefix, AttachFlag attachFlag)
        {
            // Forwards to the five-argument overload with false as the last argument; ParseAllEx
            // does the same.
            return this.ParseAll(msgPath, attachFolder, prefix, attachFlag, false);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ParseAllEx(string msgData, string attachFolder, string prefix, AttachFlag attachFlag)
        {
            return this.ParseAllEx(msgData, attachFolder, prefix, attachFlag, false);
        }

        public string FromName
        {
            get
            {
                return this._fromName;
            }
        }

        public string FromAddress
        {
            get
            {
                return this._fromAddress;
            }
        }

        public string Subject
        {
            get
            {
                return this._subject;
            }
        }

        public int Priority
        {
            get
            {
                return this._priority;
            }
        }

        /// <summary>
        /// 초기화 함수입니다 (생섣자)
        /// </summary>
        protected void Init(bool support8bitmime)
        {
            // The message itself is read by MimeKit at parse time; until then _message stays null.
            _support8bitmime = support8bitmime;
            Clear();
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // UnInit runs whether disposing is true or false.
            if (disposing)
            {
                this.UnInit();
            }
            else
            {
                this.UnInit();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private MimeMessage _message;
    }
}
