using System;
using System.Data;
using System.IO;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>W6: approval templates (Domain/Approval) and send permission (Domain/PermitSend, Mail/PermitSend).</summary>
    public class WebW6Tests : IClassFixture<WebConsole>
    {
        readonly WebConsole console;
        readonly Database db = Database.Shared;

        public WebW6Tests(WebConsole console)
        {
            this.console = console;
        }

        /// <summary>A domain with its administrator "boss" and the users "ann" and "bob" (password "pw").</summary>
        (Guid Dm, Guid Boss, Guid Ann, Guid Bob) NewDomain(string name)
        {
            Guid dm = Domains.NewDomain(name);
            Guid boss = Domains.NewUser(dm, "boss", "Boss"), ann = Domains.NewUser(dm, "ann", "Ann"), bob = Domains.NewUser(dm, "bob", "Bob");
            using (var conn = db.Open())
                foreach (DataRow group in Mcsp.McAccessGroupSelectByDomain(conn, dm).Tables[0].Rows)
                    if ((int)group["ag_type"] == (int)Mcsp.AccessGroupType.DomainAdmin)
                        Mcsp.McAccessGroupUserInsert(conn, null, (Guid)group["ag_id"], boss);
            return (dm, boss, ann, bob);
        }

        WebConsole.Session Admin()
        {
            var browser = new WebConsole.Session(console);
            browser.LogOn("sa", "admin");
            return browser;
        }

        [Fact]
        public void ConfirmerIsMadeWithItsSenders()
        {
            var d = NewDomain("ps1.example");
            var browser = Admin();
            string page = browser.Get($"/Domain/PermitSend/Confirmer.aspx?new=true&domain={d.Dm}");
            Assert.Contains("Send mail left unconfirmed for 60 minutes", page);
            Assert.Contains(">Ann (ann)</option>", page);
        }
    }
}
