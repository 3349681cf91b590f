/*
 * Tests that pop3retr.exe, given a domain user id, an external account id, a message limit and a
 * time limit in seconds, moves messages from a POP3 server into the user's inbox root folder. Each
 * test first makes a domain and user through Domains. It then adds an McExtPop3 row pointing at a
 * Dovecot instance on a loopback port and runs the program through Tool.Run. Last, it checks three
 * results: the printed counts and status line, the McMailboxMsg rows and stored .eml files, and
 * the number of message files left in the server's maildir. Each Dovecot is disposed at the end of
 * its using block, so its process is told to stop before the next test starts another one.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TORVINIA.MailCarrier.Crypt;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// pop3retr: a user's external POP3 account fetched into the user's mailbox, run from
    /// Program.Main as the mail server's scheduler runs it, against Debian's dovecot on a loopback port.
    /// </summary>
    public class Pop3RetrTests
    {
        /// <summary>
        /// All tests here share one database, so each test uses its own domain name to keep users
        /// and folders apart.
        /// </summary>
        static readonly Database Db = Database.Shared;

        /// <summary>
        /// dovecot's POP3 server with its own config in a temp folder: 127.0.0.1 on a free port, no
        /// SSL, one passwd-file user with a plain password, and a maildir holding the messages.
        /// It runs as the current user; run as root, dovecot wants its own users for the login,
        /// internal and mail processes (Debian's dovecot package makes dovenull and dovecot).
        /// </summary>
        sealed class Dovecot : IDisposable
        {
            /// <summary>
            /// Picked when the object is made, written into the pop3-login listener below, and
            /// passed by the tests to NewAccount as the account's port.
            /// </summary>
            public readonly int Port = Database.FreePort();
            readonly string maildir;
            readonly Process server;

            public Dovecot(string user, string password, params string[] messages)
            {
                string dir = Tool.NewFolder("dovecot");
                maildir = Path.Combine(dir, "home", "Maildir");
                foreach (string sub in new[] { "new", "cur", "tmp" })
                    Directory.CreateDirectory(Path.Combine(maildir, sub));
                // Messages are written to new/ as 1.test, 2.test and so on, in argument order, as
                // ASCII, which is enough for the plain test messages.
                for (int i = 0; i < messages.Length; i++)
                    File.WriteAllText(Path.Combine(maildir, "new", $"{i + 1}.test"), messages[i], Encoding.ASCII);
                // The doubled braces are interpolation escapes, so the line reads
                // user:{PLAIN}password, a clear-text password entry for the passwd-file passdb.
                File.WriteAllText(Path.Combine(dir, "passwd"), $"{user}:{{PLAIN}}{password}\n");

                bool root = Environment.UserName == "root";
                string mailUser = root ? "dovecot" : Environment.UserName;
                // When not running as root, the uid and gid in the userdb are the current user and
                // that user's primary group from id -gn, so the mail process owns the files
                // written above.
                string group = root ? "dovecot" : Shell("id -gn");
                string conf = Path.Combine(dir, "dovecot.conf");
                // Every runtime path (base_dir, state_dir, log) is under the temp folder. ssl = no
                // with disable_plaintext_auth = no lets the client log in over plain TCP. The
                // empty chroot for pop3-login and anvil lets them start without root.
                File.WriteAllText(conf,
                    $"base_dir = {dir}/run\nstate_dir = {dir}/state\nlog_path = {dir}/dovecot.log\n" +
                    "protocols = pop3\nlisten = 127.0.0.1\nssl = no\ndisable_plaintext_auth = no\nfirst_valid_uid = 1\n" +
                    $"default_login_user = {(root ? "dovenull" : mailUser)}\ndefault_internal_user = {mailUser}\ndefault_internal_group = {group}\n" +
                    $"passdb {{\n  driver = passwd-file\n  args = {dir}/passwd\n}}\n" +
                    $"userdb {{\n  driver = static\n  args = uid={mailUser} gid={group} home={dir}/home\n}}\n" +
                    "mail_location = maildir:~/Maildir\n" +
                    $"service pop3-login {{\n  chroot =\n  inet_listener pop3 {{\n    port = {Port}\n  }}\n}}\n" +
                    "service anvil {\n  chroot =\n}\n");
                // Running as root, the mail processes run as the dovecot user, so the maildir
                // written by the test must belong to that user before they can read and delete it.
                if (root)
                    Shell($"chown -R dovecot:dovecot '{dir}/home'");

                // -F keeps the server in the foreground as a child process, so Dispose can stop it
                // through its standard input.
                server = Tool.StartServer("/usr/sbin/dovecot", $"-F -c {conf}");
                // Polls up to 100 times, 100 ms apart (about 10 s), until a connection gets a
                // greeting starting with +OK. A refused connection, or a closed stream whose null
                // line makes StartsWith throw, falls into the empty catch and is tried again.
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        using (var client = new TcpClient("127.0.0.1", Port))
                        using (var reader = new StreamReader(client.GetStream()))
                            if (reader.ReadLine().StartsWith("+OK"))
                                return;
                    }
                    catch (Exception) { }
                    Thread.Sleep(100);
                }
                // The server's own log is added to the message, because a bad config only shows up
                // there.
                throw new Exception("dovecot did not start:\n" + File.ReadAllText(Path.Combine(dir, "dovecot.log")));
            }

            /// <summary>The messages still on the server.</summary>
            public int Count => Directory.GetFiles(Path.Combine(maildir, "new")).Length + Directory.GetFiles(Path.Combine(maildir, "cur")).Length;

            public void Dispose()
            {
                // Closing standard input is the only stop signal sent. WaitForExit waits up to 10
                // s and does not kill a process still running after that.
                server.StandardInput.Close();
                server.WaitForExit(10000);
            }

            static string Shell(string command)
            {
                // The command sits inside double quotes for sh -c, so it must not contain double
                // quotes itself; the chown call quotes its path with single quotes.
                var psi = new ProcessStartInfo("sh", $"-c \"{command}\"") { UseShellExecute = false, RedirectStandardOutput = true };
                using (var p = Process.Start(psi))
                {
                    // Output is read to the end before WaitForExit, so a child that fills the pipe
                    // cannot block while the parent waits for it.
                    string output = p.StandardOutput.ReadToEnd().Trim();
                    p.WaitForExit();
                    return output;
                }
            }
        }


        /// <summary>
        /// CRLF line endings, with the subject both in the header and in the body. The first test
        /// compares a stored .eml file to this exact text.
        /// </summary>
        static string Message(string subject) =>
            $"From: Lee <lee@example.com>\r\nTo: kim@example.com\r\nSubject: {subject}\r\nDate: Mon, 04 Mar 2024 10:00:00 +0900\r\n\r\nBody of {subject}.\r\n";

        /// <summary>User kim of a new domain (passwords stored encrypted) and the root folder of kim's mcInbox.</summary>
        static (Guid DuId, Guid MdId) NewUser(string domain)
        {
            Guid duId = Domains.NewUser(Domains.NewDomain(domain), "kim", "Kim");
            // The inbox root is the McMailboxFolder row of the user's mcInbox mailbox whose parent
            // is Guid.Empty; McResourceDomainUser links that mailbox to the user. If no row
            // matches, Scalar returns null and the cast throws.
            var mdId = (Guid)Db.Scalar("SELECT f.md_id FROM dbo.McMailboxFolder f INNER JOIN dbo.McRsMailbox b ON f.mb_id = b.mb_id " +
                "INNER JOIN dbo.McResourceDomainUser r ON r.resourceId = b.mb_id WHERE r.du_id = @du AND b.mb_name = 'mcInbox' AND f.md_parent = @root",
                ("@du", duId), ("@root", Guid.Empty));
            return (duId, mdId);
        }

        /// <summary>An external POP3 account of the user, its password stored encrypted.</summary>
        static Guid NewAccount(Guid duId, Guid mdId, int port, string password, bool leaveMail)
        {
            Guid epId = Guid.NewGuid();
            // The server is always loopback and the account is always kim, matching the user every
            // test gives Dovecot. The password is encrypted because Domains.NewDomain sets
            // UseEncryptPassword.
            Db.Execute("INSERT INTO dbo.McExtPop3 (ep_id, du_id, ep_server, ep_port, ep_account, ep_password, ep_leaveMail, md_id) " +
                "VALUES (@ep, @du, '127.0.0.1', @port, 'kim', @pw, @leave, @md)",
                ("@ep", epId), ("@du", duId), ("@port", port), ("@pw", CryptPassword.Encrypt(password)), ("@leave", leaveMail), ("@md", mdId));
            return epId;
        }

        /// <summary>
        /// Rows are sorted by subject, so the messages one, two and three come back as one, three,
        /// two, and rows[0] is one.
        /// </summary>
        static DataRow[] Stored(Guid mdId)
        {
            using (var conn = Db.Open())
            {
                var table = new DataTable();
                var cmd = new System.Data.SqlClient.SqlCommand("SELECT mm_id, mm_subject, mm_newFlag FROM dbo.McMailboxMsg WHERE md_id = @md ORDER BY mm_subject", conn);
                cmd.Parameters.AddWithValue("@md", mdId);
                new System.Data.SqlClient.SqlDataAdapter(cmd).Fill(table);
                return table.Rows.Cast<DataRow>().ToArray();
            }
        }

        static string[] Subjects(Guid mdId) => Stored(mdId).Select(r => (string)r["mm_subject"]).ToArray();

        static string Counts(int total) =>
            $"The number of messages retrieved: {total}\nThe number of messages infected: 0\n";

        [Fact]
        public void FetchesAtMostMaxRetrCountAndTheRestOnTheNextRun()
        {
            var (duId, mdId) = NewUser("pop1.example");
            using (var server = new Dovecot("kim", "secret", Message("one"), Message("two"), Message("three")))
            {
                Guid epId = NewAccount(duId, mdId, server.Port, "secret", false);

                // Limit 2 with three messages and leaveMail false: two are fetched and deleted on
                // the server, which leaves one.
                var first = Tool.Run("pop3retr.exe", $"{duId} {epId} 2 30");

                Assert.Equal(Counts(2) + "No error occurred.\n", first.Out);
                Assert.Equal(2, Subjects(mdId).Length);
                Assert.Equal(1, server.Count);

                // The same limit again: only the one remaining message is there to fetch, so the
                // count is 1 and the server ends empty.
                var second = Tool.Run("pop3retr.exe", $"{duId} {epId} 2 30");

                Assert.Equal(Counts(1) + "No error occurred.\n", second.Out);
                var rows = Stored(mdId);
                Assert.Equal(new[] { "one", "three", "two" }, rows.Select(r => (string)r["mm_subject"]));
                // Every fetched message is stored with the Unread new-flag.
                Assert.All(rows, r => Assert.Equal((int)Mcsp.MsgNewFlag.Unread, (int)r["mm_newFlag"]));
                Guid mmId = (Guid)rows[0]["mm_id"];
                // The stored file is Storage/Mailbox/<GetHashValueFromGuid as four digits, e.g. 7
                // → 0007>/<mm_id>.eml, and it must equal the message byte for byte.
                Assert.Equal(Message("one"), File.ReadAllText(Path.Combine(Db.StoragePath, "Mailbox", McspUtil.GetHashValueFromGuid(mmId).ToString("0000"), mmId + ".eml")));
                Assert.Equal(0, server.Count);
            }
        }

        [Fact]
        public void LeavingMailOnTheServerFetchesEachMessageOnce()
        {
            var (duId, mdId) = NewUser("pop2.example");
            using (var server = new Dovecot("kim", "secret", Message("one"), Message("two")))
            {
                Guid epId = NewAccount(duId, mdId, server.Port, "secret", true);

                // Limits 1, 10, 10 with leaveMail true: the first run takes one message, the
                // second takes only the one not fetched before, and the third finds nothing new.
                var runs = new[] { 1, 10, 10 }.Select(max => Tool.Run("pop3retr.exe", $"{duId} {epId} {max} 30").Out).ToArray();

                Assert.Equal(new[] { Counts(1), Counts(1), Counts(0) }.Select(c => c + "No error occurred.\n"), runs);
                Assert.Equal(new[] { "one", "two" }, Subjects(mdId));
                // Both messages stay on the server, because the account leaves mail there.
                Assert.Equal(2, server.Count);
            }
        }

        [Fact]
        public void AWrongPasswordOrAServerNotListeningGivesTheErrorLine()
        {
            var (duId, mdId) = NewUser("pop3.example");
            using (var server = new Dovecot("kim", "secret", Message("one")))
            {
                // Same server and user, but the stored password does not match, so login fails.
                Guid wrong = NewAccount(duId, mdId, server.Port, "guess", false);

                var run = Tool.Run("pop3retr.exe", $"{duId} {wrong} 10 30");

                // A failed run still prints the counts (zero), followed by the error line in place
                // of the success line.
                Assert.StartsWith(Counts(0) + "Error occurred: ", run.Out);
                Assert.Contains("Authentication failed", run.Out);
                Assert.Equal(1, server.Count);
            }

            // This account points at a port that FreePort just released. The Dovecot above was
            // disposed when its block ended.
            Guid closed = NewAccount(duId, mdId, Database.FreePort(), "secret", false);
            var watch = Stopwatch.StartNew();

            // Time limit of 5 seconds. The check below allows 5 more seconds for process start and
            // the output.
            var refused = Tool.Run("pop3retr.exe", $"{duId} {closed} 10 5");

            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(5 + 5), watch.Elapsed.ToString());
            Assert.StartsWith(Counts(0) + "Error occurred: ", refused.Out);
            Assert.Contains("refused", refused.Out);
            // Neither failed account stored a message.
            Assert.Empty(Subjects(mdId));
        }
    }
}
