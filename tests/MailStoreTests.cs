/*
 * Runs the mailbox import tools through Tool.Run and checks what they leave behind: console text,
 * message rows and the stored files. Each test makes its own domain and user with NewUser, which
 * also resets the registry values the tools read. It then writes an mbox file or a tree of .eml
 * files, runs the tool with its flags and reads the result back through Messages and StoredFile.
 * Messages sorts by subject, so each test's subjects begin with letters that fix the order its
 * assertions expect.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// mboximport and emlimport: messages into a user's mailbox, each file into the Mailbox file
    /// group's hash folders and its row into McMailboxMsg. Run from Program.Main.
    /// </summary>
    public class MailStoreTests
    {
        static readonly Database Db = Database.Shared;
        /// <summary>
        /// Builds the raw non-ASCII header and body bytes that must survive the import unchanged.
        /// </summary>
        static readonly Encoding Cp949 = Encoding.GetEncoding(949);

        /// <summary>Registry as the installer leaves it, and user kim of a new domain made as csvimport makes it.</summary>
        static Guid NewUser(string domain)
        {
            // Rewriting both values here undoes tests that delete Impersonation, so each test
            // starts from the same registry state.
            using (var key = Tool.SystemKey())
            {
                key.SetValue("Conn String", $"Provider=SQLOLEDB;Data Source=127.0.0.1,{Database.Port};Initial Catalog={Db.Name};User ID=sa;Password=sa");
                key.SetValue("Impersonation", "");
            }
            Guid dmId;
            using (var conn = Db.Open())
                dmId = Mcsp.McDomainInsert(conn, null, domain, "");
            return new csvimport.DomainUser(Db.ConnString).CreateUser(dmId, "kim", "Kim", "pw", Mcsp.UserForwardFlag.None, "",
                Mcsp.UserSpamFlag.None, Mcsp.UserServiceFlag.UseAll, 100L << 20, 10L << 20, Guid.Empty);
        }

        /// <summary>The user's messages: mailbox, folder, its parent folder's name ("" for a root), and the row.</summary>
        static DataRow[] Messages(Guid duId)
        {
            using (var conn = Db.Open())
            {
                // Joins each message to its mailbox, to the resource link that ties the mailbox to
                // the user (the filter), and to its folder; the LEFT JOIN with ISNULL gives "" as
                // parent for root folders.
                var cmd = new SqlCommand("SELECT b.mb_name, f.md_name, ISNULL(p.md_name, '') AS parent_name, m.* FROM dbo.McMailboxMsg m " +
                    "INNER JOIN dbo.McRsMailbox b ON m.mb_id = b.mb_id INNER JOIN dbo.McResourceDomainUser r ON r.resourceId = b.mb_id " +
                    "INNER JOIN dbo.McMailboxFolder f ON m.md_id = f.md_id LEFT JOIN dbo.McMailboxFolder p ON f.md_parent = p.md_id " +
                    "WHERE r.du_id = @du ORDER BY m.mm_subject", conn);
                cmd.Parameters.AddWithValue("@du", duId);
                var table = new DataTable();
                // The filled DataTable holds its rows after the connection is closed, so callers
                // can read them freely.
                new SqlDataAdapter(cmd).Fill(table);
                return table.Rows.Cast<DataRow>().ToArray();
            }
        }

        /// <summary>Where the message file of a row lies: the Mailbox group's hash folder.</summary>
        static string StoredFile(DataRow row)
        {
            Guid id = (Guid)row["mm_id"];
            // The hash number is zero-padded to four digits, e.g. 7 becomes "0007", and the file
            // is the message Guid plus ".eml".
            return Path.Combine(Db.StoragePath, "Mailbox", McspUtil.GetHashValueFromGuid(id).ToString("0000"), id + ".eml");
        }

        static string Eml(string subject, string date, string extra = "") =>
            $"From: Lee <lee@example.com>\r\nTo: kim@example.com, Park <park@example.com>\r\nSubject: {subject}\r\nDate: {date}\r\n{extra}\r\nBody of {subject}.\r\n";

        static string WriteEml(string folder, string name, string subject, string date)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, Eml(subject, date), Encoding.ASCII);
            return path;
        }

        static byte[] Bytes(params object[] parts) =>
            parts.SelectMany(p => p as byte[] ?? Encoding.ASCII.GetBytes((string)p)).ToArray();

        [Fact]
        public void MboximportPutsEachMessageIntoInboxAndALabelledOneIntoItsFolder()
        {
            Guid duId = NewUser("mbox1.example");
            string plain = Eml("a plain one", "Mon, 04 Mar 2024 10:00:00 +0900");
            string labelled = Eml("b labelled", "Tue, 05 Mar 2024 10:00:00 +0900", "X-Gmail-Labels: Work,Important\r\n");
            // Subject and body carry raw code page 949 bytes under 8bit transfer encoding, with no
            // MIME encoding.
            byte[] korean = Bytes("From: Lee <lee@example.com>\r\nTo: kim@example.com\r\nSubject: c ", Cp949.GetBytes("회의 안내"),
                "\r\nDate: Wed, 06 Mar 2024 10:00:00 +0900\r\nContent-Type: text/plain; charset=euc-kr\r\nContent-Transfer-Encoding: 8bit\r\n\r\n",
                Cp949.GetBytes("본문"), "\r\n");
            string mbox = Path.Combine(Tool.NewFolder("mbox"), "all.mbox");
            // mbox lines end in LF; the importer stores them with CRLF.
            File.WriteAllBytes(mbox, Bytes("From lee@example.com Mon Mar  4 10:00:00 2024\n", plain.Replace("\r\n", "\n"),
                "From lee@example.com Tue Mar  5 10:00:00 2024\n", labelled.Replace("\r\n", "\n"),
                "From lee@example.com Wed Mar  6 10:00:00 2024\n", korean.Where(b => b != '\r').ToArray()));

            // With -c the labelled message goes into a subfolder, and no -u flag is given.
            var run = Tool.Run("mboximport.exe", $"kim@mbox1.example \"{mbox}\" mcInbox -c");

            // One dot per message: three messages, three dots.
            Assert.Equal("Testing database...OK\nLooking up kim@mbox1.example...OK\n...\n3 messages are imported\nImporting is completed.\n", run.Out);
            var rows = Messages(duId);
            // Only the first label, Work, becomes a folder, created under mcInbox; Important is
            // not used.
            Assert.Equal(new[] { ("a plain one", "mcInbox", ""), ("b labelled", "Work", "mcInbox"), ("c 회의 안내", "mcInbox", "") },
                rows.Select(r => ((string)r["mm_subject"], (string)r["md_name"], (string)r["parent_name"])));
            Assert.All(rows, r => Assert.Equal("mcInbox", (string)r["mb_name"]));
            // The sent-to list keeps addresses only, lower-cased, without display names.
            Assert.Equal(("Lee", "lee@example.com", "kim@example.com, park@example.com"),
                ((string)rows[0]["mm_fromName"], (string)rows[0]["mm_fromAddr"], (string)rows[0]["mm_sentTo"]));
            // 10:00 at +0900 is 01:00 UTC, and the row holds it in local time.
            Assert.Equal(new DateTime(2024, 3, 4, 1, 0, 0, DateTimeKind.Utc).ToLocalTime(), (DateTime)rows[0]["mm_rsTime"]);
            // Without -u every message is marked NewAndRead.
            Assert.All(rows, r => Assert.Equal((int)Mcsp.MsgNewFlag.NewAndRead, (int)r["mm_newFlag"]));
            // The stored file equals the CRLF original, so the LF line ends were turned back into
            // CRLF.
            Assert.Equal(Encoding.ASCII.GetBytes(plain), File.ReadAllBytes(StoredFile(rows[0])));
            Assert.Equal(korean, File.ReadAllBytes(StoredFile(rows[2])));
            // mm_size is the stored byte count, not a character count.
            Assert.Equal((long)korean.Length, (long)rows[2]["mm_size"]);
        }

        [Fact]
        public void EmlimportImportsAFolderTreeIntoNewSubfolders()
        {
            // A root with two nested folders and a non-.eml file that must be passed over.
            Guid duId = NewUser("eml1.example");
            string root = Path.Combine(Tool.NewFolder("eml"), "kim.export");
            WriteEml(root, "1.eml", "top", "Mon, 04 Mar 2024 10:00:00 +0900");
            WriteEml(Path.Combine(root, "News"), "2.eml", "news", "Mon, 04 Mar 2024 11:00:00 +0900");
            WriteEml(Path.Combine(root, "News", "Old"), "3.eml", "old news", "Mon, 04 Mar 2024 12:00:00 +0900");
            File.WriteAllText(Path.Combine(root, "notes.txt"), "not a message");

            // -s walks subfolders; -c lets the importer create a folder for each one.
            var run = Tool.Run("emlimport.exe", $"kim@eml1.example \"{root}\" mcInbox -s -c");

            // One dot and one count per folder, so notes.txt was not imported.
            Assert.Equal("Testing database...OK\nLooking up kim@eml1.example...OK\n" +
                $"Importing into mcInbox from {root}\n.\n1 message is imported\n" +
                $"Importing into News from {Path.Combine(root, "News")}\n.\n1 message is imported\n" +
                $"Importing into Old from {Path.Combine(root, "News", "Old")}\n.\n1 message is imported\n" +
                "Importing is completed.\n", run.Out);
            var rows = Messages(duId);
            // Each directory becomes a folder under the one made for its parent directory: News
            // under mcInbox, Old under News.
            Assert.Equal(new[] { ("news", "News", "mcInbox"), ("old news", "Old", "News"), ("top", "mcInbox", "") },
                rows.Select(r => ((string)r["mm_subject"], (string)r["md_name"], (string)r["parent_name"])));
            Assert.Equal(File.ReadAllBytes(Path.Combine(root, "News", "Old", "3.eml")), File.ReadAllBytes(StoredFile(rows[1])));
        }

        [Fact]
        public void MboximportKeepsLabelledMessagesInTheRootWithoutCAndMakesAMissingMailbox()
        {
            Guid duId = NewUser("mbox2.example");
            // Without an Impersonation value, as without impersonation, it imports all the same.
            using (var key = Tool.SystemKey())
                key.DeleteValue("Impersonation");
            string mbox = Path.Combine(Tool.NewFolder("mbox"), "all.mbox");
            File.WriteAllText(mbox, "From x Mon Mar  4 10:00:00 2024\n" + Eml("labelled", "Mon, 04 Mar 2024 10:00:00 +0900", "X-Gmail-Labels: Work\r\n").Replace("\r\n", "\n"));

            // Archive does not exist yet; -u is given and -c is not.
            var run = Tool.Run("mboximport.exe", $"kim@mbox2.example \"{mbox}\" Archive -u");

            Assert.Contains("Creating mailbox 'Archive'\n.\n1 message is imported\n", run.Out);
            var row = Messages(duId).Single();
            // A new mailbox gets a root folder of the same name, and without -c the labelled
            // message stays there.
            Assert.Equal(("Archive", "Archive", ""), ((string)row["mb_name"], (string)row["md_name"], (string)row["parent_name"]));
            Assert.Equal((int)Mcsp.MsgNewFlag.NewAndUnread, (int)row["mm_newFlag"]);
        }

        [Fact]
        public void EmlimportWithoutCMakesNoMailboxAndNoSubfolder()
        {
            Guid duId = NewUser("eml2.example");
            using (var key = Tool.SystemKey())
                key.DeleteValue("Impersonation");
            string root = Tool.NewFolder("eml");
            WriteEml(root, "1.eml", "top", "Mon, 04 Mar 2024 10:00:00 +0900");
            WriteEml(Path.Combine(root, "News"), "2.eml", "news", "Mon, 04 Mar 2024 11:00:00 +0900");

            // Both runs use the same tree: first into a mailbox that is missing, then into
            // mcInbox.
            var missing = Tool.Run("emlimport.exe", $"kim@eml2.example \"{root}\" Archive -s");
            var inbox = Tool.Run("emlimport.exe", $"kim@eml2.example \"{root}\" mcInbox -s");

            // Without -c a missing mailbox is reported and nothing more is printed.
            Assert.EndsWith($"Importing into Archive from {root}\nThe mailbox 'Archive' does not exist.\n", missing.Out);
            // Without -c the News subfolder is not created, so its message is counted as 0.
            Assert.Contains($"Importing into News from {Path.Combine(root, "News")}\n0 message is imported\n", inbox.Out);
            Assert.Equal(new[] { ("top", "mcInbox") }, Messages(duId).Select(r => ((string)r["mm_subject"], (string)r["md_name"])));
        }

        [Fact]
        public void EmlimportCutsOffOlderMessagesMarksUnreadAndKeepsAFileForSentRead()
        {
            Guid duId = NewUser("eml3.example");
            string inboxDir = Tool.NewFolder("eml");
            // The -d cutoff below falls between these two Date headers, so only the later one is
            // kept.
            WriteEml(inboxDir, "1.eml", "before", "Sun, 14 Mar 2010 10:00:00 +0000");
            WriteEml(inboxDir, "2.eml", "after", "Tue, 16 Mar 2010 10:00:00 +0000");
            string sentDir = Tool.NewFolder("eml");
            WriteEml(sentDir, "3.eml", "sent", "Tue, 16 Mar 2010 10:00:00 +0000");

            Tool.Run("emlimport.exe", $"kim@eml3.example \"{inboxDir}\" mcInbox -d 2010-3-15 -u");
            // One file, named without its folder.
            Tool.Run("emlimport.exe", "kim@eml3.example 3.eml mcSent -u", sentDir);

            // Even with -u, the message in mcSent is Read and carries the Sent action flag.
            Assert.Equal(new[] { ("after", "mcInbox", Mcsp.MsgNewFlag.Unread, Mcsp.MsgActionFlag.None), ("sent", "mcSent", Mcsp.MsgNewFlag.Read, Mcsp.MsgActionFlag.Sent) },
                Messages(duId).Select(r => ((string)r["mm_subject"], (string)r["mb_name"], (Mcsp.MsgNewFlag)(int)r["mm_newFlag"], (Mcsp.MsgActionFlag)(int)r["mm_actionFlag"])));
        }
    }
}
