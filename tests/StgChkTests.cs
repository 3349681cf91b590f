/*
 * Tests that stgchk.exe finds rows whose stored file no longer exists, for the groups chosen by
 * -mailbox, -filebox and -apv, prints them in the exact text checked here, and deletes them only
 * when -remove comes with a group. xUnit makes a new instance for each test, so the constructor
 * and Dispose run around every test. Each instance gets its own database from Database.New, which
 * also points the registry's Conn String at it, and Dispose points the registry back at the shared
 * database. A test creates files under that database's storage folder together with their rows,
 * deletes some files, runs the program, and compares the output and the remaining rows.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// stgchk: rows whose stored file is gone — messages (McMailboxMsg), filebox and board files
    /// (McFileBoxFile, McBoardFile), approval files (ApvFile) — reported, and with -remove deleted.
    /// It reads whole tables, so each test has a database of its own. Run from Program.Main.
    /// </summary>
    public class StgChkTests : IDisposable
    {
        /// <summary>
        /// Same id as the Filebox McFileGroup row the Database constructor inserts, so rows in this
        /// group are looked up under StoragePath/Filebox.
        /// </summary>
        static readonly Guid DataGroup = new Guid("512162eb-889c-48eb-b1c3-887d27d63413");
        /// <summary>
        /// A fixed create time, so the expected report lines can hold it exactly. The expected text
        /// formats it with the test's current culture.
        /// </summary>
        static readonly DateTime Created = new DateTime(2024, 3, 4, 10, 0, 0);

        /// <summary>
        /// Database name is STG plus the first 8 hex digits of a new Guid, unique for each test
        /// instance.
        /// </summary>
        readonly Database Db = Database.New("STG" + Guid.NewGuid().ToString("N").Substring(0, 8));
        readonly Guid duId;

        public StgChkTests()
        {
            // Sets Impersonation to an empty string in the shared registry key. Dispose restores
            // only Conn String, so this value stays in place for later tests.
            using (var key = Tool.SystemKey())
                key.SetValue("Impersonation", "");
            Guid dmId;
            using (var conn = Db.Open())
                dmId = Mcsp.McDomainInsert(conn, null, "stg.example", "");
            // Quotas are written as shifts: 100L << 20 is 104,857,600 bytes (100 MiB) and 10L <<
            // 20 is 10 MiB. Guid.Empty is passed as the access group.
            duId = new csvimport.DomainUser(Db.ConnString).CreateUser(dmId, "kim", "Kim", "pw", Mcsp.UserForwardFlag.None, "",
                Mcsp.UserSpamFlag.None, Mcsp.UserServiceFlag.UseAll, 100L << 20, 10L << 20, Guid.Empty);
        }

        public void Dispose() => Database.Shared.UseInRegistry();

        /// <summary>Messages with these subjects imported by emlimport into kim's inbox; their rows by subject.</summary>
        DataRow[] ImportMessages(params string[] subjects)
        {
            string folder = Tool.NewFolder("eml");
            for (int i = 0; i < subjects.Length; i++)
                File.WriteAllText(Path.Combine(folder, i + ".eml"), "From: Lee <lee@example.com>\r\nTo: kim@stg.example\r\n" +
                    $"Subject: {subjects[i]}\r\nDate: Mon, 04 Mar 2024 10:00:00 +0900\r\n\r\nBody.\r\n");
            // Fails the test early if emlimport did not report an import, before any rows are
            // read.
            Assert.Contains(" imported", Tool.Run("emlimport.exe", $"kim@stg.example \"{folder}\" mcInbox -c").Out);
            // Sorted by subject, so the first subject given ("a …") is index 0 and the second ("b
            // …") is index 1.
            return Rows("SELECT * FROM dbo.McMailboxMsg ORDER BY mm_subject");
        }

        DataRow[] Rows(string sql)
        {
            using (var conn = Db.Open())
            {
                var table = new DataTable();
                new SqlDataAdapter(new SqlCommand(sql, conn)).Fill(table);
                return table.Rows.Cast<DataRow>().ToArray();
            }
        }

        /// <summary>
        /// Takes the first column of each row as a Guid, so the query must select an id column
        /// first.
        /// </summary>
        Guid[] Ids(string sql) => Rows(sql).Select(r => (Guid)r[0]).ToArray();

        /// <summary>
        /// Message files keep the .eml extension under Mailbox/&lt;hash as four digits&gt;.
        /// </summary>
        string MsgFile(Guid id) => Path.Combine(Db.StoragePath, "Mailbox", McspUtil.GetHashValueFromGuid(id).ToString("0000"), id + ".eml");
        /// <summary>
        /// Data files for filebox, board and approval rows all live under
        /// Filebox/&lt;hash&gt;/&lt;id&gt; with no extension.
        /// </summary>
        string DataFile(Guid id) => Path.Combine(Db.StoragePath, "Filebox", McspUtil.GetHashValueFromGuid(id).ToString("0000"), id.ToString());

        /// <summary>A data file in the Filebox group and its row made by the insert (@id, @fg, @name).</summary>
        Guid AddFile(string insert, string name, Guid? group = null)
        {
            Guid id = Guid.NewGuid();
            // The hash folder must exist before the file can be written.
            Directory.CreateDirectory(Path.GetDirectoryName(DataFile(id)));
            File.WriteAllText(DataFile(id), "data");
            // Every parameter is always passed, even those a given insert does not use. @fb is the
            // user's filebox; [0][0] throws if the user has none.
            Db.Execute(insert, ("@id", id), ("@fg", group ?? DataGroup), ("@name", name), ("@time", Created),
                ("@fb", Rows($"SELECT fb_id FROM dbo.McRsFileBox WHERE fb_ownerId = '{duId}'")[0][0]));
            return id;
        }

        Guid AddFileboxFile(string name, Guid? group = null) => AddFile("INSERT INTO dbo.McFileBoxFile (fl_id, fb_id, fg_id, fl_name, fl_creatorName, fl_createTime) " +
            "VALUES (@id, @fb, @fg, @name, 'Kim', @time)", name, group);
        /// <summary>
        /// bf_size 4 matches the four-byte "data" content written by AddFile.
        /// </summary>
        Guid AddBoardFile(string name) => AddFile("INSERT INTO dbo.McBoardFile (bf_id, fg_id, bf_name, bf_size) VALUES (@id, @fg, @name, 4)", name);
        Guid AddApvFile(string name) => AddFile("INSERT INTO dbo.ApvFile (apf_id, fg_id, bf_name, apf_owner, apf_size) VALUES (@id, @fg, @name, 'kim@stg.example', 4)", name);

        [Fact]
        public void MailboxReportsTheMessagesWhoseFileIsGone()
        {
            var msgs = ImportMessages("a kept", "b lost");
            Guid lost = (Guid)msgs[1]["mm_id"];
            File.Delete(MsgFile(lost));

            var run = Tool.Run("stgchk.exe", "-mailbox");

            // Only the message whose file was deleted is listed. Without -remove, both rows stay.
            Assert.Equal("Testing database...OK\nSelecting messages from database...OK\nTotal 2 messages will be checked\n" +
                "Total 2 messages have been processed\nUnlink messages are following: 1\n" +
                $"{lost} | {MsgFile(lost)} | {(DateTime)msgs[1]["mm_rsTime"]} | lee@example.com | kim@stg.example | b lost\n", run.Out);
            Assert.Equal(2, Rows("SELECT mm_id FROM dbo.McMailboxMsg").Length);
        }

        [Fact]
        public void FileboxReportsFileboxAndBoardFilesWhoseFileIsGone()
        {
            AddFileboxFile("kept.doc");
            Guid lostFb = AddFileboxFile("lost.doc");
            AddBoardFile("kept.pdf");
            Guid lostBf = AddBoardFile("lost.pdf");
            File.Delete(DataFile(lostFb));
            File.Delete(DataFile(lostBf));

            var run = Tool.Run("stgchk.exe", "-filebox");

            // -filebox checks filebox files and board files as two passes, each with its own
            // header. A filebox line carries the create time and creator, a board line only the
            // name.
            Assert.Equal("Testing database...OK\n" +
                "Selecting filebox files from database...OK\nTotal 2 files will be checked\nTotal 2 files have been processed\n" +
                $"Unlink files are following: 1\n{lostFb} | {DataFile(lostFb)} | {Created} | lost.doc | Kim\n" +
                "Selecting board files from database...OK\nTotal 2 files will be checked\nTotal 2 files have been processed\n" +
                $"Unlink files are following: 1\n{lostBf} | {DataFile(lostBf)} | lost.pdf\n", run.Out);
            Assert.Equal(2, Rows("SELECT fl_id FROM dbo.McFileBoxFile").Length);
            Assert.Equal(2, Rows("SELECT bf_id FROM dbo.McBoardFile").Length);
        }

        [Fact]
        public void ApvReportsApprovalFilesWhoseFileIsGone()
        {
            AddApvFile("kept.hwp");
            Guid lost = AddApvFile("lost.hwp");
            File.Delete(DataFile(lost));

            var run = Tool.Run("stgchk.exe", "-apv");

            Assert.Equal("Testing database...OK\nSelecting apv files from database...OK\nTotal 2 files will be checked\n" +
                $"Total 2 files have been processed\nUnlink files are following: 1\n{lost} | {DataFile(lost)} | lost.hwp | kim@stg.example\n", run.Out);
            Assert.Equal(2, Rows("SELECT apf_id FROM dbo.ApvFile").Length);
        }

        [Fact]
        public void RemoveDeletesOnlyTheRowsWhoseFileIsGoneAndOnlyWithAPass()
        {
            var msgs = ImportMessages("a kept", "b lost");
            Guid[] kept = { (Guid)msgs[0]["mm_id"], AddFileboxFile("kept.doc"), AddBoardFile("kept.pdf"), AddApvFile("kept.hwp") };
            Guid[] lost = { (Guid)msgs[1]["mm_id"], AddFileboxFile("lost.doc"), AddBoardFile("lost.pdf"), AddApvFile("lost.hwp") };
            File.Delete(MsgFile(lost[0]));
            foreach (Guid id in lost.Skip(1))
                File.Delete(DataFile(id));

            // -remove alone selects no pass: only the usage is shown.
            Assert.StartsWith("Stgchk Usage:", Tool.Run("stgchk.exe", "-remove").Out);
            // 2 messages + 2 filebox + 2 board + 2 approval files = 8: the bare -remove deleted
            // nothing.
            Assert.Equal(8, Ids("SELECT mm_id FROM dbo.McMailboxMsg").Length + Ids("SELECT fl_id FROM dbo.McFileBoxFile").Length +
                Ids("SELECT bf_id FROM dbo.McBoardFile").Length + Ids("SELECT apf_id FROM dbo.ApvFile").Length);

            // -MAILBOX in capitals still selects the mailbox group.
            var run = Tool.Run("stgchk.exe", "-MAILBOX -filebox -apv -remove");

            // Removals are expected in group order: the message first, then the filebox, board and
            // approval files.
            Assert.Equal(new[] { $"Removing {lost[0]} message...OK" }.Concat(lost.Skip(1).Select(id => $"Removing {id} file...OK")),
                run.Out.Split('\n').Where(l => l.StartsWith("Removing ")));
            // Ids from all four tables are sorted before comparing, because row order across
            // tables is not fixed.
            Assert.Equal(kept.OrderBy(id => id), Ids("SELECT mm_id FROM dbo.McMailboxMsg").Concat(Ids("SELECT fl_id FROM dbo.McFileBoxFile"))
                .Concat(Ids("SELECT bf_id FROM dbo.McBoardFile")).Concat(Ids("SELECT apf_id FROM dbo.ApvFile")).OrderBy(id => id));
            // Removing rows leaves the files of kept rows on disk.
            Assert.True(File.Exists(MsgFile(kept[0])) && File.Exists(DataFile(kept[1])));
        }

        [Fact]
        public void LogWritesTheRunToTheFileAfterEarlierRuns()
        {
            Guid lost = AddApvFile("lost.hwp");
            File.Delete(DataFile(lost));
            string log = Path.Combine(Tool.NewFolder("log"), "stgchk.log");
            // Existing content in the log file must survive, so the program must append rather
            // than overwrite.
            File.WriteAllText(log, "earlier run\n");

            var run = Tool.Run("stgchk.exe", $"-apv -remove -log \"{log}\"");

            Assert.Contains($"Removing {lost} file...OK", run.Out);
            var lines = File.ReadAllLines(log);
            Assert.Equal("earlier run", lines[0]);
            // Each new line starts with a 19-character timestamp and a space, which is why
            // Substring(20) below removes it.
            Assert.All(lines.Skip(1), l => Assert.Matches(@"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d ", l));
            // The application path is the install folder another test may have set.
            Assert.Equal(new[] { "Initializing", "Initializing...OK", "Testing database", "Testing database...OK",
                "Selecting apv files from database", "Selecting apv files from database...OK", "Total 1 files will be checked",
                "Total 1 files have been processed", "Unlink files are following: 1", $"{lost} | {DataFile(lost)} | lost.hwp | kim@stg.example",
                "Remove unlink records from database", $"Removing {lost} file...OK" },
                lines.Skip(1).Select(l => l.Substring(20)).Where(l => !l.StartsWith("\tApplication path = ")));
        }

        [Fact]
        public void ARowOfAnUnknownFileGroupCountsAsMissing()
        {
            Guid kept = AddFileboxFile("kept.doc");
            // A random group id with no McFileGroup row, so there is no folder for its file. The
            // report shows an empty path between the pipes, and the row is removed.
            Guid stray = AddFileboxFile("stray.doc", Guid.NewGuid());

            var run = Tool.Run("stgchk.exe", "-filebox -remove");

            Assert.Contains($"\n{stray} |  | {Created} | stray.doc | Kim\n", run.Out);
            // Only the row with a known group and an existing file is left.
            Assert.Equal(new[] { kept }, Ids("SELECT fl_id FROM dbo.McFileBoxFile"));
        }
    }
}
