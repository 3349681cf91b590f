/*
 * Drives the web console as the system administrator to check the About page, the licence page and
 * the mobile device list, and compares what the pages show with the shared database. Licence and
 * update checks are steered by rewriting two McGlobalConfig URLs. They first point at a free local
 * port where nothing listens, so the call fails. They then point at a local server process started
 * from the repository's stubs folder, which answers. Each test logs on afresh through Admin, and
 * the rows the tests add stay in the database afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Backend.Tests
{
	/// <summary>About, the licence and mobile devices, through the running console as the system administrator.</summary>
	public class WebAboutAndLicenceTests : IClassFixture<WebConsole>
	{
		readonly WebConsole console;
		readonly Database db = Database.Shared;

		public WebAboutAndLicenceTests(WebConsole console)
		{
			this.console = console;
		}

		/// <summary>
		/// Makes a new Session for each call, logged on as sa, so each test starts from its own
		/// browser state.
		/// </summary>
		WebConsole.Session Admin()
		{
			var browser = new WebConsole.Session(console);
			browser.LogOn("sa", "admin");
			return browser;
		}

		/// <summary>Points the console's licence and update server settings at the maker's servers' stand-in, or at nothing.</summary>
		void MakerServersAt(string url)
		{
			db.Execute("UPDATE McGlobalConfig SET gc_attrvalue = @u + 'activate' WHERE gc_attrname = 'ActivationUrl'", ("@u", url));
			db.Execute("UPDATE McGlobalConfig SET gc_attrvalue = @u + 'version' WHERE gc_attrname = 'NewVersionUrl'", ("@u", url));
		}

		static System.Diagnostics.Process StartMakerServers(out string url)
		{
			// The server runs from its Debug build output under the repository root, so it must
			// have been built before the tests run.
			string dll = Path.Combine(Database.RepoRoot, "stubs", "MakerServers", "bin", "Debug", "net10.0", "MakerServers.dll");
			// Port 0 lets the server pick a free port, which it reports on its first output line.
			var process = Tool.StartServer("dotnet", $"\"{dll}\" --port 0");
			url = process.StandardOutput.ReadLine().Substring("Listening on ".Length);
			return process;
		}

		[Fact]
		public void AboutShowsVersionsUsageAndTheLicenceAndChecksForANewVersion()
		{
			var browser = Admin();
			// A port that was just free, with nothing listening, makes the update check below fail
			// to connect.
			MakerServersAt("http://127.0.0.1:" + Database.FreePort() + "/");
			string page = browser.Get("/Etc/About.aspx");
			Assert.Contains("id=\"MainVersionLabel\">7.0<", page);
			Assert.Contains("id=\"SchemaVersionLabel\">756<", page);
			// No valid licence key: no users granted, no maintenance.
			int users = (int)db.Scalar("SELECT COUNT(*) FROM McDomainUser");
			Assert.Matches("id=\"UserCountLabel\"[^>]*>" + users + " / 0<", page);
			Assert.Contains("No valid maintenance licence", page);
			Assert.Matches("id=\"DbUsageLabel\">[0-9.]+ GB<", page);

			// The failure path comes first: the button asks the unreachable URL set above.
			Assert.Contains("The update server could not be asked:", browser.Post(("CheckNewButton", "Check for a new version")));
			using (var maker = StartMakerServers(out string url))
			{
				MakerServersAt(url);
				Assert.Contains("This is the latest version.", browser.Post(("CheckNewButton", "Check for a new version")));
				// Closes the server's standard input before the using block disposes the Process
				// object.
				maker.StandardInput.Close();
			}
		}

		[Fact]
		public void AnEnteredKeyReadsInvalidAndActivationIsRefused()
		{
			var browser = Admin();
			browser.Get("/Etc/License.aspx");
			// Posting the grid's add command returns a form whose key box has a generated control
			// name, which the regex picks out.
			string page = browser.Post(("__EVENTTARGET", "LicenseGrid$CommandTop$AddButton"), ("__EVENTARGUMENT", ""));
			string box = System.Text.RegularExpressions.Regex.Match(page, "name=\"([^\"]*LicKeyTextBox)\"").Groups[1].Value;
			// The activate button's name is derived from the box's name by swapping the suffix,
			// because both share the same naming prefix.
			page = browser.Post((box, "abcdefg-hijklmn-opqrstu"), (box.Replace("LicKeyTextBox", "ActivateButton"), "Activate"));
			Assert.Contains("The licence key is not valid.", page);
			// ISNULL over MAX yields '' when there are no rows or only NULL values, so the check
			// holds whether the rows are missing or empty.
			Assert.Equal("", db.Scalar("SELECT ISNULL(MAX(gc_attrvalue), '') FROM McGlobalConfig WHERE gc_attrname IN ('LicenseKey', 'MaintenanceKey')"));

			// A key that did read valid would be activated at the licence server: it refuses, or can't be asked.
			var license = new TORVINIA.MailCarrier.AuxLib.License(db.ConnString);
			MakerServersAt("http://127.0.0.1:" + Database.FreePort() + "/");
			// Activation returns 2 when the licence server can't be reached and 0 when it answers
			// with a refusal, as this assertion and the ones in the block below show.
			Assert.Equal(2, license.Activation("ABCDEFGHIJKLMNOPQRSTU", "7.0"));
			using (var maker = StartMakerServers(out string url))
			{
				MakerServersAt(url);
				Assert.Equal(0, license.Activation("ABCDEFGHIJKLMNOPQRSTU", "7.0"));
				Assert.Equal(0, license.FreeActivation("ABCDEFGHIJKLMNOPQRSTU", "7.0"));
				maker.StandardInput.Close();
			}
		}

		[Fact]
		public void MobileDevicesAreListedAndOneIsRemoved()
		{
			Guid dm = Domains.NewDomain("mobile.example");
			Guid user = Domains.NewUser(dm, "phone", "Phone User");
			// DEV-B gets two cache rows with different collection ids, yet the page must list it
			// only once.
			foreach (string device in new[] { "DEV-A", "DEV-B", "DEV-B" })
				db.Execute("INSERT INTO AsSyncKeyCache (du_id, sc_deviceid, sc_devicetype, sc_collectionid, sc_synckey, sc_synctime) VALUES (@u, @d, 'iPhone', NEWID(), '1', GETUTCDATE())",
					("@u", user), ("@d", device));
			var browser = Admin();

			string page = browser.Get("/Etc/Mobile.aspx");
			Assert.Contains("phone@mobile.example", page);
			Assert.Single(Regex.Matches(page, ">DEV-B<"));

			// Fires the command in the row showing DEV-A; the checks below show that it deletes
			// only that device's rows and re-renders the list.
			page = browser.RowCommand(">DEV-A<");
			Assert.Equal(0, db.Scalar("SELECT COUNT(*) FROM AsSyncKeyCache WHERE du_id = @u AND sc_deviceid = 'DEV-A'", ("@u", user)));
			// Both DEV-B rows survive: three rows were inserted, and removing the one DEV-A row
			// leaves 2.
			Assert.Equal(2, db.Scalar("SELECT COUNT(*) FROM AsSyncKeyCache WHERE du_id = @u", ("@u", user)));
			Assert.DoesNotContain(">DEV-A<", page);
			Assert.Contains(">DEV-B<", page);
		}
	}
}
