/*
 * Drives the mail maker and mail parser the way the callers named in each test use them. A message
 * is either built and saved with AuxMailMaker or written byte by byte, and then read back with
 * AuxMailParser. The tests then check its decoded fields, charsets, priority and attachments. Each
 * test writes into its own folder, so the attachment names it reports can be compared with the
 * files that land on disk. The theories cover the priority mapping, Korean charsets, unlabelled
 * 8-bit text, the attachment flags, and the errors CreateSaveMsg gives instead of writing a file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using TORVINIA.MailCarrier.AuxNet;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The shared library's mail maker and mail parser, called as the console and emlimport call them.</summary>
    public class AuxNetTests
    {
        /// <summary>
        /// Fixed bytes used as image content: saved parts are compared byte for byte with this
        /// array, and its length, 11, is the file size the parse test expects.
        /// </summary>
        static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3 };

        [Fact]
        public void SendMailComposesAndSavesAMailThatParsesBack()
        {
            string dir = Tool.NewFolder("auxnet-make");
            string png = Path.Combine(dir, "a1.png");
            File.WriteAllBytes(png, Png);

            // As SendMail.SendButton_Click and GetRelatedText fill it.
            var maker = new AuxMailMaker();
            maker.Charset = "utf-8";
            maker.Encoding = AuxMailMaker.EncodingType.QuotedPrintable;
            maker.FromAddress = "postmaster@example.com";
            maker.FromName = "관리자";
            maker.Priority = AuxMailMaker.PriorityType.Normal;
            maker.Subject = "공지 사항";
            maker.BodyFormat = AuxMailMaker.BodyFormatType.HTML;
            maker.AlterBody = "본문 텍스트";
            // The image is a related file, not an attachment, and the HTML refers to it by its
            // file name; the round trip expects that reference rewritten to a cid: link carrying
            // the part's Content-ID, and the part listed as inline.
            maker.RelateFiles.Add(new AuxAttachFile(png, "a1.png"));
            maker.Body = "<html><body><div>본문<img src=\"a1.png\"></div></body></html>";
            maker.To.Add(new AuxRcpt("kim@example.com", "김철수"));
            string eml = Path.Combine(dir, "m.eml");
            int size = 0;

            Assert.True(maker.CreateSaveMsg(eml, ref size), maker.LastErrorDesc);
            // The size handed back by ref must equal the bytes actually written.
            Assert.Equal(new FileInfo(eml).Length, size);

            var parser = new AuxMailParser(false);
            // PARSING saves parts into dir under the p_ prefix, and ATYPE marks each part as
            // inline or attachment, which the image checks below depend on.
            Assert.True(parser.ParseAll(eml, dir, "p_", AuxMailParser.AttachFlag.PARSING | AuxMailParser.AttachFlag.ATYPE));
            Assert.Equal(("관리자", "postmaster@example.com"), (parser.FromName, parser.FromAddress));
            Assert.Equal(("김철수", "kim@example.com"), (parser.To.Single().Name, parser.To.Single().Address));
            Assert.Equal("공지 사항", parser.Subject);
            // Normal priority reads back as 3, the value a message with no priority header also
            // gets.
            Assert.Equal(3, parser.Priority);
            Assert.Equal("본문 텍스트", parser.Text);
            var image = parser.Attachments.Single();
            Assert.Equal(AuxAttachContent.AttachType.INLINE, image.Type);
            Assert.Contains("<img src=\"cid:" + image.ContentId + "\">", parser.HtmlText);
            Assert.Equal(Png, File.ReadAllBytes(Path.Combine(dir, image.SaveFileName)));
        }

        [Fact]
        public void MailViewParsesHeadersBodiesAndSavesAttachments()
        {
            string dir = Tool.NewFolder("auxnet-parse");
            string eml = Path.Combine(dir, "inbox_1.eml");
            var euckr = Encoding.GetEncoding(51949);
            var raw = new MemoryStream();
            // Every \n becomes \r\n before encoding, so the message has CRLF line ends; bytes go
            // out in the given encoding, ASCII by default, which lets parts of one message carry
            // different charsets.
            void Put(string s, Encoding e = null) { var b = (e ?? Encoding.ASCII).GetBytes(s.Replace("\n", "\r\n")); raw.Write(b, 0, b.Length); }
            // Three nested multiparts: mixed holds related plus a PDF; related holds the text/HTML
            // alternative plus an image with a Content-ID; From name and Subject are encoded words
            // in two different charsets.
            Put("From: =?euc-kr?B?" + Convert.ToBase64String(euckr.GetBytes("홍길동")) + "?= <hong@example.com>\n" +
                "To: \"Kim\" <kim@example.com>, lee@example.com\nCc: Park <park@example.com>\n" +
                "Subject: =?utf-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes("회의 안내")) + "?=\n" +
                "Date: Tue, 05 Mar 2024 09:30:00 +0900\nX-Priority: 2 (High)\nMIME-Version: 1.0\n" +
                "Content-Type: multipart/mixed; boundary=\"MIX\"\n\n" +
                "--MIX\nContent-Type: multipart/related; boundary=\"REL\"\n\n" +
                "--REL\nContent-Type: multipart/alternative; boundary=\"ALT\"\n\n" +
                "--ALT\nContent-Type: text/plain; charset=euc-kr\nContent-Transfer-Encoding: 8bit\n\n");
            Put("안녕하세요\n", euckr);
            Put("--ALT\nContent-Type: text/html; charset=utf-8\nContent-Transfer-Encoding: 8bit\n\n");
            Put("<p>안녕하세요<img src=\"cid:img1@x\"></p>\n", Encoding.UTF8);
            Put("--ALT--\n--REL\nContent-Type: image/png\nContent-Transfer-Encoding: base64\nContent-ID: <img1@x>\n\n" +
                Convert.ToBase64String(Png) + "\n--REL--\n" +
                "--MIX\nContent-Type: application/pdf\nContent-Disposition: attachment; filename*=utf-8''%EB%B3%B4%EA%B3%A0%EC%84%9C.pdf\n" +
                "Content-Transfer-Encoding: base64\n\n" + Convert.ToBase64String(new byte[] { 37, 80, 68, 70 }) + "\n--MIX--\n");
            File.WriteAllBytes(eml, raw.ToArray());

            // As MailServer_Archive_MailView.LoadMailMessageFromEml calls it (no charset chosen).
            var parser = new AuxMailParser(false);
            // Empty charsets force nothing, so each part must be read in the charset its own
            // header names, as the Text and Html charset checks confirm.
            parser.HeaderCharset = parser.HtmlCharset = parser.TextCharset = "";
            Assert.True(parser.ParseAll(eml, dir, "inbox_1", AuxMailParser.AttachFlag.PARSING | AuxMailParser.AttachFlag.ATYPE));

            Assert.Equal(("홍길동", "hong@example.com"), (parser.FromName, parser.FromAddress));
            // The bare address has no name, so its entry joins to a leading space; the quotes
            // around Kim are dropped.
            Assert.Equal(new[] { "Kim kim@example.com", " lee@example.com" }, parser.To.Select(r => r.Name + " " + r.Address));
            Assert.Equal("Park park@example.com", parser.Cc.Single().Name + " " + parser.Cc.Single().Address);
            Assert.Equal("회의 안내", parser.Subject);
            Assert.Equal("Tue, 05 Mar 2024 09:30:00 +0900", parser.FindFieldValue("Date:"));
            Assert.Equal(1, parser.Priority);
            Assert.Equal(("안녕하세요", "euc-kr"), (parser.Text, parser.TextCharset));
            Assert.Equal(("<p>안녕하세요<img src=\"cid:img1@x\"></p>", "utf-8"), (parser.HtmlText, parser.HtmlCharset));
            // The image has no file name and gets a generated one; the PDF has no Content-ID,
            // hence the double space; the save name is the prefix joined directly to the file
            // name.
            Assert.Equal(new[] { "attach1.png img1@x 11 Inline inbox_1attach1.png", "보고서.pdf  4 Attachment inbox_1보고서.pdf" },
                parser.Attachments.Select(a => $"{a.FileName} {a.ContentId} {a.FileSize} {a.Type} {a.SaveFileName}"));
            Assert.Equal(Png, File.ReadAllBytes(Path.Combine(dir, "inbox_1attach1.png")));

            // As emlimport's IsPassDate reads the date.
            var header = new AuxMailParser(true);
            Assert.True(header.ParseHeader(eml));
            Assert.Equal(new DateTimeOffset(2024, 3, 5, 9, 30, 0, TimeSpan.FromHours(9)).LocalDateTime, header.SentTime);
            Assert.Empty(header.Attachments);
            Assert.False(header.ParseHeader(Path.Combine(dir, "missing.eml")));
        }

        /// <summary>
        /// Both 1 and 2 map to 1, Importance words map to 1 or 5 regardless of case, and no
        /// priority header gives 3; ParseAllEx takes the message text itself, with no folder or
        /// prefix.
        /// </summary>
        [Theory]
        [InlineData("X-Priority: 1", 1)]
        [InlineData("X-Priority: 2 (High)", 1)]
        [InlineData("X-Priority: 3", 3)]
        [InlineData("X-Priority: 5 (Lowest)", 5)]
        [InlineData("Importance: Low", 5)]
        [InlineData("Importance: high", 1)]
        [InlineData("X-Mailer: x", 3)]
        public void PriorityMapsToPriorityTypeValues(string header, int expected)
        {
            var parser = new AuxMailParser();
            Assert.True(parser.ParseAllEx("From: a@example.com\r\n" + header + "\r\n\r\nbody\r\n", null, null, AuxMailParser.AttachFlag.None));
            Assert.Equal(expected, parser.Priority);
        }

        [Theory]
        [InlineData("euc-kr")]
        [InlineData("ks_c_5601-1987")]
        [InlineData("iso-2022-kr")]
        public void PermitSendMailInAKoreanCharsetRoundTrips(string charset)
        {
            string eml = Path.Combine(Tool.NewFolder("auxnet-cs"), "m.eml");
            // As PermitSend.SendMessage fills it, in a Korean charset.
            var maker = new AuxMailMaker();
            maker.To.Add(new AuxRcpt("kim@example.com", "김철수"));
            maker.BodyFormat = AuxMailMaker.BodyFormatType.Text;
            maker.Encoding = AuxMailMaker.EncodingType.Base64;
            maker.FromAddress = "postmaster@example.com";
            maker.FromName = "발송 허가";
            maker.Charset = charset;
            maker.Subject = "발송 허가 요청";
            maker.Body = "승인 바랍니다.";
            int size = 0;
            Assert.True(maker.CreateSaveMsg(eml, ref size), maker.LastErrorDesc);

            string text = File.ReadAllText(eml, Encoding.ASCII);
            // Headers in euc-kr (the header name of all three), the body labelled with its own name.
            Assert.Contains("Subject: =?euc-kr?", text);
            // BodyName is the name .NET gives an encoding for message bodies, so the body label
            // can differ from the charset passed in.
            Assert.Contains("charset=" + Encoding.GetEncoding(charset).BodyName, text);
            var parser = new AuxMailParser();
            Assert.True(parser.ParseAll(eml, null, null, AuxMailParser.AttachFlag.None));
            Assert.Equal(("발송 허가 요청", "발송 허가", "김철수", "승인 바랍니다."), (parser.Subject, parser.FromName, parser.To[0].Name, parser.Text));
        }

        /// <summary>
        /// Each case writes the same unlabelled cp949 bytes: with no charset chosen they are read
        /// as cp949 and TextCharset stays empty, while a chosen charset decodes them in that
        /// charset, so iso-8859-1 yields one Latin-1 character per byte.
        /// </summary>
        [Theory]
        [InlineData("", "", "\uD55C\uAE00 \uC81C\uBAA9", "\uBCF8\uBB38")]                 // 8-bit cp949 header and body, no label: 949
        [InlineData("euc-kr", "euc-kr", "\uD55C\uAE00 \uC81C\uBAA9", "\uBCF8\uBB38")]     // MailView's charset parameter
        [InlineData("iso-8859-1", "iso-8859-1", "\u00C7\u00D1\u00B1\u00DB \u00C1\u00A6\u00B8\u00F1", "\u00BA\u00BB\u00B9\u00AE")]
        public void UnlabelledEightBitTextIsReadInTheChosenCharset(string chosen, string textCharset, string subject, string body)
        {
            var cp949 = Encoding.GetEncoding(949);
            string eml = Path.Combine(Tool.NewFolder("auxnet-8bit"), "m.eml");
            File.WriteAllBytes(eml, Encoding.ASCII.GetBytes("From: a@example.com\r\nSubject: ")
                .Concat(cp949.GetBytes("한글 제목")).Concat(Encoding.ASCII.GetBytes("\r\nContent-Type: text/plain\r\n\r\n"))
                .Concat(cp949.GetBytes("본문")).ToArray());

            var parser = new AuxMailParser(true);
            parser.HeaderCharset = parser.TextCharset = chosen;
            Assert.True(parser.ParseAll(eml, null, null, AuxMailParser.AttachFlag.None));
            Assert.Equal((subject, body, textCharset), (parser.Subject, parser.Text, parser.TextCharset));
        }

        /// <summary>
        /// None lists nothing; PARSING alone calls every part Attachment; ATYPE separates inline
        /// parts; ATTACH_NAMEMANGLING saves under numbered names keeping the extension;
        /// ATTACH_NOSAVE lists parts with empty save names; the ../ of the declared name never
        /// reaches the save name.
        /// </summary>
        [Theory]
        [InlineData(AuxMailParser.AttachFlag.None, "")]                                          // Spamout/MailView: no attachments
        [InlineData(AuxMailParser.AttachFlag.PARSING, "Attachment:p_x.png Attachment:p_y.txt")]
        [InlineData(AuxMailParser.AttachFlag.PARSING | AuxMailParser.AttachFlag.ATYPE, "Inline:p_x.png Attachment:p_y.txt")]
        [InlineData(AuxMailParser.AttachFlag.PARSING | AuxMailParser.AttachFlag.ATTACH_NAMEMANGLING, "Attachment:p_1.png Attachment:p_2.txt")]
        [InlineData(AuxMailParser.AttachFlag.PARSING | AuxMailParser.AttachFlag.ATTACH_NOSAVE, "Attachment: Attachment:")]
        public void AttachFlagListsTypesAndSavesParts(AuxMailParser.AttachFlag flag, string expected)
        {
            string dir = Tool.NewFolder("auxnet-flag");
            string msg = "From: a@example.com\r\nContent-Type: multipart/mixed; boundary=B\r\n\r\n" +
                "--B\r\nContent-Type: text/plain\r\n\r\nbody\r\n" +
                "--B\r\nContent-Type: image/png; name=x.png\r\nContent-Disposition: inline\r\nContent-ID: <x@y>\r\n\r\npng\r\n" +
                "--B\r\nContent-Type: text/plain; name=\"../y.txt\"\r\nContent-Disposition: attachment\r\n\r\nyyy\r\n--B--\r\n";

            var parser = new AuxMailParser();
            Assert.True(parser.ParseAllEx(msg, dir, "p_", flag));
            Assert.Equal(expected, string.Join(" ", parser.Attachments.Select(a => a.Type + ":" + a.SaveFileName)));
            // Files on disk must match the non-empty save names exactly, which holds only if the
            // folder starts empty; the plain body part is never saved.
            Assert.Equal(parser.Attachments.Where(a => a.SaveFileName != "").Select(a => a.SaveFileName).OrderBy(n => n),
                Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n));
        }

        /// <summary>
        /// Each row breaks one requirement (sender, recipient, existing attachment file, known
        /// charset); CreateSaveMsg must return false, set LastErrorCode and leave no file behind.
        /// </summary>
        [Theory]
        [InlineData("", "kim@example.com", "a1.png", "utf-8", AuxMailMaker.ErrorCode.NoFrom)]
        [InlineData("a@example.com", "", "a1.png", "utf-8", AuxMailMaker.ErrorCode.NoRcpts)]
        [InlineData("a@example.com", "kim@example.com", "none.png", "utf-8", AuxMailMaker.ErrorCode.NotFoundFile)]
        [InlineData("a@example.com", "kim@example.com", "a1.png", "x-no-such", AuxMailMaker.ErrorCode.NoSupportCharset)]
        public void CreateSaveMsgRefusesWhatItCannotMake(string from, string to, string file, string charset, AuxMailMaker.ErrorCode error)
        {
            string dir = Tool.NewFolder("auxnet-err");
            File.WriteAllBytes(Path.Combine(dir, "a1.png"), Png);
            var maker = new AuxMailMaker();
            maker.FromAddress = from;
            // An empty address adds no recipient at all, which is what the NoRcpts row needs.
            if (to != "")
                maker.To.Add(new AuxRcpt(to));
            maker.Charset = charset;
            maker.AttachFiles.Add(new AuxAttachFile(Path.Combine(dir, file), file));
            int size = 0;

            Assert.False(maker.CreateSaveMsg(Path.Combine(dir, "m.eml"), ref size));
            Assert.Equal(error, maker.LastErrorCode);
            Assert.False(File.Exists(Path.Combine(dir, "m.eml")));
        }
    }
}
