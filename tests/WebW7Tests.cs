using System;
using System.Data;
using System.Text.RegularExpressions;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>W7: the mail-server configuration screens, through the running console.</summary>
    public class WebW7Tests : IClassFixture<WebConsole>
    {
        readonly WebConsole console;
        readonly Database db = Database.Shared;

        public WebW7Tests(WebConsole console)
        {
            this.console = console;
        }

        WebConsole.Session Admin()
        {
            var browser = new WebConsole.Session(console);
            browser.LogOn("sa", "admin");
            return browser;
        }

        DataRow Row(string sql, params (string Name, object Value)[] args)
        {
            using (var conn = db.Open())
            using (var command = new System.Data.SqlClient.SqlCommand(sql, conn))
            {
                foreach (var a in args)
                    command.Parameters.AddWithValue(a.Name, a.Value);
                var table = new DataTable();
                new System.Data.SqlClient.SqlDataAdapter(command).Fill(table);
                return table.Rows[0];
            }
        }

        string Config(string name) => (string)db.Scalar("SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = @n", ("@n", name));

        /// <summary>The seeded service's screen, opened as its tree node does: "key|id" gives Page.aspx?value=id.</summary>
        /// <summary>Logs on as the system administrator and opens the screen of the tree's node "key|value" as its click does.</summary>
        WebConsole.Session Open(string key, string value = "")
        {
            var browser = Admin();
            string frame = browser.Page;
            Assert.Contains("data-value=\"" + key + "|" + value + "\"", frame);
            string page = Regex.Match(frame, "'" + key + "': '([^']+)'").Groups[1].Value;
            browser.Get("/" + page + (value == "" ? "" : "?value=" + value));
            return browser;
        }

        [Fact]
        public void SmtpReceiveSettingsAndAddressListsAreSavedForTheService()
        {
            Guid id = (Guid)db.Scalar("SELECT sr_id FROM McSmtpR WHERE sr_name = 'SMTPR'");
            var browser = Open("smtpr", id.ToString());
            Assert.Contains(">SMTPR<", browser.Page);

            // Two addresses refused (allow all, except), one subnet let relay, as the address dialog hands them back.
            browser.Post(("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "IpAccess|0|10.7.0.0~10.7.0.9|c10.7.0.0,10.7.0.9"));
            browser.Post(("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "IpAccess|0|10.7.0.1|a10.7.0.1"));
            browser.Post(("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "Relay|1|10.7.1.0(255.255.255.0)|b10.7.1.0,255.255.255.0"));
            string page = browser.Post(("NetBindPage$PortTextBox", "2525"), ("DnsPage$Dns1TextBox", "10.7.9.9"), ("MaxMsgSizeTextBox", "12"),
                ("AuthPage$CramCheckBox", "on"), ("RelayPage$Relay", "DenyButton"), ("LockPage$LockCheckBox", "on"), ("LockPage$LockFailTextBox", "4"), ("ApplyButton", "Apply"));

            var row = Row("SELECT * FROM McSmtpR WHERE sr_id = @id", ("@id", id));
            Assert.Equal(2525, row["sr_port"]);
            Assert.Equal("10.7.9.9", row["sr_dnsIp1"]);
            Assert.Equal("c10.7.0.0,10.7.0.9;a10.7.0.1;", row["sr_listenDenyIps"]);
            Assert.Equal(1, row["sr_relayType"]);
            Assert.Equal("b10.7.1.0,255.255.255.0;", row["sr_relayAllowIps"]);
            Assert.Equal(4, (int)row["sr_authType"] & 4);
            Assert.Equal(1, row["sr_uselock"]);
            Assert.Equal(4, row["sr_lockfail"]);
            Assert.Equal((12 * 1024 * 1024).ToString(), Config("MaxSmtpRecvMsgSize"));
            Assert.Contains("OptionChangeApplied();", page);

            page = browser.Get("/MailServer/SmtprConfig.aspx?value=" + id);
            Assert.Contains("value=\"2525\"", page);
            Assert.Contains(">10.7.0.0~10.7.0.9<", page);
            Assert.Contains("value=\"12\"", page);
        }
    }
}
