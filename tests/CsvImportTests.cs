using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// csvimport: a domain's users from a CSV file, run from Program.Main. No licence is valid
    /// here, so every row stops at the licence check; the user creation it guards is tested
    /// behind it.
    /// </summary>
    public class CsvImportTests
    {
        static readonly Database Db = Database.Shared;

        static string WriteCsv(string text, Encoding encoding)
        {
            string file = Path.Combine(Tool.NewFolder("csv"), "users.csv");
            File.WriteAllText(file, text, encoding);
            return file;
        }

        static int UserCount(Guid dmId) =>
            Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM dbo.McDomainUser WHERE dm_id = @dm", ("@dm", dmId)));

        [Fact]
        public void EachRowIsRefusedForWantOfLicenceAndAMalformedRowEndsTheImport()
        {
            Guid dmId = Domains.NewDomain("csv1.example");
            // UTF-8 with a byte-order mark; a quoted field keeps its comma; the row after the
            // malformed one is not read.
            string file = WriteCsv(
                "alice,Alice,pw1,100,10\r\n" +
                "\"bob\",\"Bob, Jr.\",pw2,50,5\r\n" +
                "carol,,,1,1\r\n" +
                "dave,Dave,pw4\r\n" +
                "erin,Erin,pw5,1,1\r\n", new UTF8Encoding(true));

            // The domain is given in another case; the output shows it lowercased, so the lookup
            // ignores case.
            var run = Tool.Run("csvimport.exe", $"\"{file}\" -domain CSV1.example");

            Assert.Equal(
                "Testing database...OK\n" +
                "Testing domain(csv1.example)...OK\n" +
                "Creating alice@csv1.example...ERR: insufficient license\n" +
                "Creating bob@csv1.example...ERR: insufficient license\n" +
                "Creating carol@csv1.example...ERR: insufficient license\n" +
                "ERR: Invalid csv field format\n" +
                "ERR Line 4: dave,Dave,pw4\n", run.Out);
            // Every row was refused, so the domain still has no users.
            Assert.Equal(0, UserCount(dmId));
        }

        [Fact]
        public void MissingDomainStopsBeforeTheRows()
        {
            Domains.NewDomain("csv2.example");
            string file = WriteCsv("alice,Alice,pw1,100,10\r\n", Encoding.ASCII);

            var run = Tool.Run("csvimport.exe", $"\"{file}\" -domain nowhere.example");

            // After the domain check fails, no row is read.
            Assert.Equal("Testing database...OK\nTesting domain(nowhere.example)...ERR: doesnot exist.\n", run.Out);
        }

        [Fact]
        public void CreateUserMakesTheAccountItsResourcesAndItsGroupAndRefusesADuplicate()
        {
            Guid dmId = Domains.NewDomain("csv3.example");
            var user = new csvimport.DomainUser(Db.ConnString);
            Guid group = user.GetDomainUsersAccessGroup(dmId);

            // A row "carol,Carol,pw,100,10" as Import passes it on.
            Guid id = user.CreateUser(dmId, "carol", "Carol", "pw", Mcsp.UserForwardFlag.Normal, "", Mcsp.UserSpamFlag.Mark,
                Mcsp.UserServiceFlag.UseAll, 100L * 1024 * 1024, 10L * 1024 * 1024, group);
            // "Carol" differs from "carol" only in case and is refused as a duplicate, returning
            // Guid.Empty.
            Guid again = user.CreateUser(dmId, "Carol", "Carol 2", "pw", Mcsp.UserForwardFlag.Normal, "", Mcsp.UserSpamFlag.Mark,
                Mcsp.UserServiceFlag.UseAll, 1, 1, group);

            Assert.NotEqual(Guid.Empty, id);
            Assert.Equal(Guid.Empty, again);
            using (var conn = Db.Open())
            {
                DataRow row = Mcsp.McDomainUserSelectByUser(conn, "carol", "csv3.example").Tables[0].Rows.Cast<DataRow>().Single();
                Assert.Equal(id, (Guid)row["du_id"]);
                Assert.Equal("Carol", (string)row["du_name"]);
                Assert.Equal(104857600L, (long)row["du_permitMboxSize"]);
                Assert.Equal(10485760L, (long)row["du_maxMsgSize"]);
                Assert.Equal((int)Mcsp.UserStatusFlag.Use, (int)row["du_status"]);

                var mailboxes = Mcsp.McRsMailboxSelectByUser(conn, id).Tables[0].Rows.Cast<DataRow>().Select(r => (string)r["mb_name"]);
                // The five default mailboxes come back in this order.
                Assert.Equal(new[] { "mcInbox", "mcSent", "mcTemp", "mcSpam", "mcTrash" }, mailboxes);

                var groups = Mcsp.McAccessGroupSelectByUser(conn, id).Tables[0].Rows.Cast<DataRow>().Select(r => (Guid)r["ag_id"]);
                Assert.Equal(new[] { group }, groups);
            }
            // Five mailboxes, the address book, two fileboxes and the calendar, all under full control.
            Assert.Equal(9, Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM dbo.McResourceDomainUser WHERE du_id = @id AND accessFlag = @full",
                ("@id", id), ("@full", (int)Mcsp.ResCtlPermission.FullControl))));
            // The refused duplicate added no row.
            Assert.Equal(1, UserCount(dmId));
        }
    }
}
