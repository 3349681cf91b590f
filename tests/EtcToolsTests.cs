using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.Win32;
using TORVINIA.MailCarrier.Crypt;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// etctools, the maintenance commands, run from Program.Main. Most of them work on whole tables
    /// (every user's password, every board post, every approval file), so each test has a database
    /// of its own, with the domain etc.example and its users alice and bob, password "pw".
    /// </summary>
    public class EtcToolsTests : IDisposable
    {
        static readonly Guid DataGroup = new Guid("512162eb-889c-48eb-b1c3-887d27d63413");

        readonly Database Db = Database.New("ETC" + Guid.NewGuid().ToString("N").Substring(0, 8));
        readonly Guid alice, bob;

        public EtcToolsTests()
        {
            using (var key = Tool.SystemKey())
            {
                key.SetValue("Impersonation", "");
                key.SetValue("UseEncryptPassword", 1, RegistryValueKind.DWord);
            }
            Guid dmId = NewDomain("etc.example");
            alice = NewUser(dmId, "alice");
            bob = NewUser(dmId, "bob");
        }

        public void Dispose() => Database.Shared.UseInRegistry();

        Guid NewDomain(string name)
        {
            using (var conn = Db.Open())
                return Mcsp.McDomainInsert(conn, null, name, "");
        }

        Guid NewUser(Guid dmId, string account) => new csvimport.DomainUser(Db.ConnString).CreateUser(dmId, account, account, "pw",
            Mcsp.UserForwardFlag.None, "", Mcsp.UserSpamFlag.None, Mcsp.UserServiceFlag.UseAll, 100L << 20, 10L << 20, Guid.Empty);

        DataRow[] Rows(string sql, params (string Name, object Value)[] args)
        {
            using (var conn = Db.Open())
            {
                var cmd = new SqlCommand(sql, conn);
                foreach (var a in args)
                    cmd.Parameters.AddWithValue(a.Name, a.Value);
                var table = new DataTable();
                new SqlDataAdapter(cmd).Fill(table);
                return table.Rows.Cast<DataRow>().ToArray();
            }
        }

        static (int Exit, string Out) Run(string args) => Tool.Run("etctools.exe", args);

        string Pwd(Guid duId) => (string)Db.Scalar("SELECT du_pwd FROM dbo.McDomainUser WHERE du_id = @id", ("@id", duId));

        string DataFile(Guid id) => Path.Combine(Db.StoragePath, "Filebox", McspUtil.GetHashValueFromGuid(id).ToString("0000"), id.ToString());

        /// <summary>A file of the Filebox group with that text, and its row made by the insert (@id, @fg, @name).</summary>
        Guid AddDataFile(string insert, string name, string text)
        {
            Guid id = Guid.NewGuid();
            Directory.CreateDirectory(Path.GetDirectoryName(DataFile(id)));
            File.WriteAllText(DataFile(id), text);
            Db.Execute(insert, ("@id", id), ("@fg", DataGroup), ("@name", name));
            return id;
        }

        static string Sha256Hex(string text) =>
            string.Concat(SHA256.Create().ComputeHash(Encoding.ASCII.GetBytes(text)).Select(b => b.ToString("x2")));

        [Fact]
        public void EncpasswordViewpasswordDecpasswordEncryptShowAndDecryptEveryPassword()
        {
            Assert.Equal("Testing database...OK\nEncrypting alice@etc.example...OK\nEncrypting bob@etc.example...OK\n2 password(s) converted\n",
                Run("encpassword").Out);
            Assert.NotEqual("pw", Pwd(alice));
            Assert.Equal("pw", CryptPassword.Decrypt(Pwd(alice)));
            Assert.Equal("Testing database...OK\nalice@etc.example: pw\nbob@etc.example: pw\n", Run("viewpassword").Out);

            Assert.EndsWith("2 password(s) converted\n", Run("decpassword").Out);
            Assert.Equal(new[] { "pw", "pw" }, new[] { Pwd(alice), Pwd(bob) });
        }

        [Fact]
        public void PasswordsNotEncryptedAreLeftAsTheyAreAndShownAsSuch()
        {
            Assert.Equal("Testing database...OK\nDecrypting alice@etc.example...Error: cannot convert the stored password\n" +
                "Decrypting bob@etc.example...Error: cannot convert the stored password\n0 password(s) converted\n", Run("decpassword").Out);
            Assert.Equal("pw", Pwd(alice));
            Assert.Contains("alice@etc.example: Error: cannot decrypt\n", Run("viewpassword").Out);
        }

        [Fact]
        public void Encextpop3AndDecextpop3EncryptAndDecryptTheExternalPop3Passwords()
        {
            Guid ep = Guid.NewGuid();
            Db.Execute("INSERT INTO dbo.McExtPop3 (ep_id, du_id, ep_server, ep_account, ep_password, md_id) VALUES (@id, @du, 'pop.example.com', 'al', 'pop-pw', @md)",
                ("@id", ep), ("@du", alice), ("@md", Guid.NewGuid()));
            Func<string> stored = () => (string)Db.Scalar("SELECT ep_password FROM dbo.McExtPop3 WHERE ep_id = @id", ("@id", ep));

            Assert.Equal("Testing database...OK\nEncrypting al on pop.example.com of alice@etc.example...OK\n1 password(s) converted\n", Run("encextpop3").Out);
            Assert.Equal("pop-pw", CryptPassword.Decrypt(stored()));
            Assert.Equal("pw", Pwd(alice));  // the users' own passwords are not touched
            Assert.Equal("Testing database...OK\nDecrypting al on pop.example.com of alice@etc.example...OK\n1 password(s) converted\n", Run("decextpop3").Out);
            Assert.Equal("pop-pw", stored());
            Assert.EndsWith("...Error: cannot convert the stored password\n0 password(s) converted\n", Run("decextpop3").Out);
        }

        [Fact]
        public void HashpasswordStoresTheHashCreatehashPrints()
        {
            using (var key = Tool.SystemKey())
                key.SetValue("UseEncryptPassword", 0, RegistryValueKind.DWord);

            Assert.Equal("Testing database...OK\nHashing alice@etc.example...OK\nHashing bob@etc.example...OK\n2 password(s) hashed\n",
                Run("hashpassword").Out);
            Assert.Equal(Sha256Hex("alice:pw"), Pwd(alice));
            // The account is lowercased, as csvimport and the console do.
            Assert.Equal("Hash: " + Pwd(alice) + "\n", Run("createhash Alice:pw").Out);
            Assert.Equal("Error: give the value as account:password.\n", Run("createhash alice").Out);
        }

        [Fact]
        public void HashpasswordDecryptsEncryptedPasswordsFirstAndLeavesWhatItCannotDecrypt()
        {
            Run("encpassword");
            Db.Execute("UPDATE dbo.McDomainUser SET du_pwd = 'plain' WHERE du_id = @id", ("@id", bob));

            var run = Run("hashpassword");

            Assert.Equal("Testing database...OK\nHashing alice@etc.example...OK\n" +
                "Hashing bob@etc.example...Error: cannot decrypt the stored password\n1 password(s) hashed\n", run.Out);
            Assert.Equal(Sha256Hex("alice:pw"), Pwd(alice));
            Assert.Equal("plain", Pwd(bob));
        }

        [Fact]
        public void BackuppasswordAndRestorepasswordPutThePasswordsBack()
        {
            string file = Path.Combine(Tool.NewFolder("pwd"), "pwd.txt");
            Run("encpassword");
            string[] before = { Pwd(alice), Pwd(bob) };

            Assert.Equal($"Testing database...OK\n2 password(s) written to {file}\n", Run($"backuppassword \"{file}\"").Out);
            Assert.Equal(new[] { $"{alice}\talice@etc.example\t{before[0]}", $"{bob}\tbob@etc.example\t{before[1]}" }, File.ReadAllLines(file));
            Run("decpassword");
            File.AppendAllText(file, "not a backup line\n");

            Assert.Equal("Testing database...OK\nRestoring alice@etc.example...OK\nRestoring bob@etc.example...OK\n" +
                "Error: line 3 is not a backup line\n2 password(s) restored\n", Run($"restorepassword \"{file}\"").Out);
            Assert.Equal(before, new[] { Pwd(alice), Pwd(bob) });
            Assert.StartsWith("Testing database...OK\nError: cannot read '/nonexistent/pwd.txt'", Run("restorepassword /nonexistent/pwd.txt").Out);
        }

        [Fact]
        public void DecblowfishpwdDecryptsTheBlowfishForm()
        {
            // "비밀 pw" in the Blowfish form (ECB, PKCS7, Base64) under PasswordEnc's key, as openssl's bf-ecb makes it.
            string encrypted = "zrMB2DrjBOv+R6uWDqKHjQ==";

            Assert.Equal("Decrypted: 비밀 pw\n", Run("decblowfishpwd " + encrypted).Out);
            Assert.Equal("Error: 'pw' is not a Blowfish-encrypted password.\nDecrypted: \n", Run("decblowfishpwd pw").Out);
        }

        [Fact]
        public void CopymailboxCopiesEachListedAccountsMailboxToItsNamesakeInTheTargetDomain()
        {
            Guid target = NewUser(NewDomain("new.example"), "alice");
            string eml = Tool.NewFolder("eml");
            Directory.CreateDirectory(Path.Combine(eml, "News"));
            File.WriteAllText(Path.Combine(eml, "1.eml"), "From: lee@example.com\r\nSubject: top\r\nDate: Mon, 04 Mar 2024 10:00:00 +0900\r\n\r\nTop.\r\n");
            File.WriteAllText(Path.Combine(eml, "News", "2.eml"), "From: lee@example.com\r\nSubject: news\r\nDate: Mon, 04 Mar 2024 11:00:00 +0900\r\n\r\nNews.\r\n");
            Assert.EndsWith("Importing is completed.\n", Tool.Run("emlimport.exe", $"alice@etc.example \"{eml}\" mcInbox -s -c -u").Out);
            string accounts = Path.Combine(Tool.NewFolder("acc"), "accounts.txt");
            File.WriteAllText(accounts, "alice@etc.example\n\nbob@etc.example\n");

            var run = Run($"copymailbox -accounts \"{accounts}\" new.example");

            Assert.Equal("Testing database...OK\nCopying alice@etc.example to alice@new.example...2 message(s) copied\n" +
                "Copying bob@etc.example to bob@new.example...Error: cannot find bob@new.example\n", run.Out);
            var copies = Rows("SELECT b.mb_name, f.md_name, m.mm_subject, m.mm_newFlag, m.mm_id, m.fg_id FROM dbo.McMailboxMsg m " +
                "INNER JOIN dbo.McRsMailbox b ON m.mb_id = b.mb_id INNER JOIN dbo.McMailboxFolder f ON m.md_id = f.md_id " +
                "WHERE b.mb_ownerId = @du ORDER BY m.mm_subject", ("@du", target));
            Assert.Equal(new[] { "mcInbox/News/news/1", "mcInbox/mcInbox/top/1" },
                copies.Select(r => $"{r["mb_name"]}/{r["md_name"]}/{r["mm_subject"]}/{r["mm_newFlag"]}"));
            Assert.All(copies, r => Assert.True(File.Exists(new FileGroup(Db.ConnString, "").GetMsgFilePath((Guid)r["fg_id"], (Guid)r["mm_id"]))));
            Assert.StartsWith("Testing database...OK\nError: cannot read '/nonexistent/a.txt'", Run("copymailbox -accounts /nonexistent/a.txt new.example").Out);
        }

        [Fact]
        public void StgsyncMirrorsEachSiteFolderOfTheSourceAndLogs()
        {
            string src = Tool.NewFolder("src"), dst = Tool.NewFolder("dst"), log = Path.Combine(dst, "sync.log");
            foreach (string f in new[] { "0001/a", "0001/c", "5002/z" })
                Write(src, f);
            foreach (string f in new[] { "0001/B", "0001/c", "0002/x" })
                Write(dst, f, "old");

            var run = Run($"stgsync -folder \"{src}\" \"{dst}\" -log \"{log}\"");

            Assert.Contains("folder No.0001 : 1 file(s) copied, 1 file(s) deleted\n", run.Out);
            Assert.EndsWith("Total 2 file(s) copied, 1 file(s) deleted\n", run.Out);
            Assert.Equal(new[] { "0001/a", "0001/c", "0002/x", "5002/z" },
                Directory.GetFiles(dst, "*", SearchOption.AllDirectories).Where(f => f != log).Select(f => f.Substring(dst.Length + 1)).OrderBy(f => f));
            Assert.Equal("old", File.ReadAllText(Path.Combine(dst, "0001", "c")));  // a file on both sides is kept as it is
            Assert.Matches(@"^\S+ Storage sync started: src=.*\n(\S+ .*\n)*\S+ Total 2 file\(s\) copied, 1 file\(s\) deleted\n$", File.ReadAllText(log));

            Assert.StartsWith("\nLogging Error:", Run($"stgsync -folder \"{src}\" \"{dst}\" -log /nonexistent/sync.log").Out);
        }

        static void Write(string root, string file, string text = "new")
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, file)));
            File.WriteAllText(Path.Combine(root, file), text);
        }

        [Fact]
        public void MakepemWritesAKeyAndASelfSignedCertificateAndReplacesItOnlyWithForce()
        {
            string inst = Tool.NewFolder("inst"), pem = Path.Combine(inst, "cert", "server.pem");
            // The install folder, which the other tests leave unset.
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7"))
                key.SetValue("", inst);
            try
            {
                Assert.Equal($"Making {pem} for mail.etc.example...OK\n", Run("makepem mail.etc.example").Out);
                string text = File.ReadAllText(pem);
                Assert.StartsWith("-----BEGIN RSA PRIVATE KEY-----", text);
                string certBase64 = text.Substring(text.IndexOf("-----BEGIN CERTIFICATE-----") + 27).Split('-')[0];
                var cert = new X509Certificate2(Convert.FromBase64String(certBase64));
                Assert.Equal(("CN=mail.etc.example", "CN=mail.etc.example"), (cert.Subject, cert.Issuer));

                Assert.Equal($"Error: {pem} exists; give -force to make it anew.\n", Run("makepem mail.etc.example").Out);
                Assert.Equal(text, File.ReadAllText(pem));
                Run("makepem -force mail.etc.example");
                Assert.NotEqual(text, File.ReadAllText(pem));
            }
            finally
            {
                using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7"))
                    key.DeleteValue("", false);
            }
        }

        [Fact]
        public void GetfileboxpathAndMsghashTellWhereAStoredFileLies()
        {
            Guid fb = (Guid)Db.Scalar("SELECT fb_id FROM dbo.McRsFileBox WHERE fb_ownerId = @du", ("@du", alice));
            Guid id = Guid.NewGuid();
            Db.Execute("INSERT INTO dbo.McFileBoxFile (fl_id, fb_id, fg_id, fl_name, fl_createTime) VALUES (@id, @fb, @fg, 'a.doc', GETDATE())",
                ("@id", id), ("@fb", fb), ("@fg", DataGroup));

            Assert.Equal($"Testing database...OK\nFilebox Path: {DataFile(id)}\n", Run("getfileboxpath " + id).Out);
            Assert.Equal("Testing database...OK\nFilebox Path: \n", Run("getfileboxpath " + Guid.NewGuid()).Out);
            Assert.Equal($"Message Hash value: {McspUtil.GetHashValueFromGuid(id)}\n", Run("msghash " + id).Out);
            Assert.Equal($"{McspUtil.GetHashValueFromGuid(id):0000}", Path.GetFileName(Path.GetDirectoryName(DataFile(id))));
        }

        [Fact]
        public void BuildboardsearchtextFillsEachPostsSearchTextWithThePlainTextOfItsContent()
        {
            Db.Execute("INSERT INTO dbo.McBoardThread (bt_title, bt_content) VALUES ('one', @c1) INSERT INTO dbo.McBoardThread (bt_title, bt_content) VALUES ('two', 'plain')",
                ("@c1", "<html><head><style>p { color: red }</style></head><body><p>Hello&nbsp;<b>world</b> &amp;\r\n  friends</p><script>x()</script></body></html>"));

            Assert.Equal("Testing database...OK\n2 board post(s) processed\n", Run("buildboardsearchtext").Out);
            Assert.Equal(new[] { "Hello world & friends", "plain" },
                Rows("SELECT bt_searchText FROM dbo.McBoardThread ORDER BY bt_id").Select(r => (string)r[0]));
        }

        [Fact]
        public void ApvextrWritesEachApprovalDocumentUnderItsOwner()
        {
            const string insert = "INSERT INTO dbo.ApvFile (apf_id, fg_id, bf_name, apf_owner, apf_size) VALUES (@id, @fg, @name, 'kim@etc.example', 4)";
            AddDataFile(insert, "plan.hwp", "first");
            AddDataFile(insert, "plan.hwp", "second");
            Guid lost = AddDataFile(insert, "lost.hwp", "lost");
            File.Delete(DataFile(lost));
            string folder = Tool.NewFolder("apv");

            var run = Run($"apvextr -folder \"{folder}\"");

            Assert.StartsWith("Testing database...OK\nExtracting lost.hwp of kim@etc.example...Error: ", run.Out);
            Assert.EndsWith("Extracting plan.hwp of kim@etc.example...OK\nExtracting plan.hwp of kim@etc.example...OK\n" +
                $"2 approval document(s) extracted to {folder}\n", run.Out);
            // The name met second gets its id before it.
            var files = Directory.GetFiles(Path.Combine(folder, "kim@etc.example")).OrderBy(f => f.Length).ToArray();
            Assert.Equal("plan.hwp", Path.GetFileName(files[0]));
            Assert.Matches("/[-0-9a-f]{36}_plan.hwp$", files[1]);
            Assert.Equal(new[] { "first", "second" }, files.Select(File.ReadAllText).OrderBy(t => t));
        }

        [Fact]
        public void NetverPrintsTheRuntimeVersion()
        {
            Assert.Matches(@"^\.NET version: 4\.0\.30319\.\d+ \(Mono .*\)\n$", Run("netver").Out);
        }
    }
}
