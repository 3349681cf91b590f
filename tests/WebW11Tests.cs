using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Backend.Tests
{
	/// <summary>W11: About, the licence and mobile devices, through the running console as the system administrator.</summary>
	public class WebW11Tests : IClassFixture<WebConsole>
	{
		readonly WebConsole console;
		readonly Database db = Database.Shared;

		public WebW11Tests(WebConsole console)
		{
			this.console = console;
		}

		WebConsole.Session Admin()
		{
			var browser = new WebConsole.Session(console);
			browser.LogOn("sa", "admin");
			return browser;
		}

		[Fact]
		public void MobileDevicesAreListedAndOneIsRemoved()
		{
			Guid dm = Domains.NewDomain("mobile.example");
			Guid user = Domains.NewUser(dm, "phone", "Phone User");
			foreach (string device in new[] { "DEV-A", "DEV-B", "DEV-B" })
				db.Execute("INSERT INTO AsSyncKeyCache (du_id, sc_deviceid, sc_devicetype, sc_collectionid, sc_synckey, sc_synctime) VALUES (@u, @d, 'iPhone', NEWID(), '1', GETUTCDATE())",
					("@u", user), ("@d", device));
			var browser = Admin();

			string page = browser.Get("/Etc/Mobile.aspx");
			Assert.Contains("phone@mobile.example", page);
			Assert.Single(Regex.Matches(page, ">DEV-B<"));

			string row = Regex.Matches(System.Net.WebUtility.HtmlDecode(page), "<tr[^>]*>.*?</tr>", RegexOptions.Singleline).Cast<Match>().First(m => m.Value.Contains(">DEV-A<")).Value;
			page = browser.Post(("__EVENTTARGET", Regex.Match(row, @"__doPostBack\('([^']+)'").Groups[1].Value), ("__EVENTARGUMENT", ""));
			Assert.Equal(0, db.Scalar("SELECT COUNT(*) FROM AsSyncKeyCache WHERE du_id = @u AND sc_deviceid = 'DEV-A'", ("@u", user)));
			Assert.Equal(2, db.Scalar("SELECT COUNT(*) FROM AsSyncKeyCache WHERE du_id = @u", ("@u", user)));
			Assert.DoesNotContain(">DEV-A<", page);
			Assert.Contains(">DEV-B<", page);
		}
	}
}
