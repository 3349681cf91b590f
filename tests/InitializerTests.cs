/*
 * Drives the Initializer program's own windows in this process through Ui.Run, which takes the
 * program's assembly, a number and an ordered list of steps. Each step acts on the next form of
 * its type or answers the next message box. Run returns the message texts it met, and the tests
 * compare them with the program's resource strings. Each test then reads the database or the
 * system key to confirm the effect. Steps must follow the order in which the program opens its
 * windows, and every run ends with Quit on MainForm.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Xunit;
using Init = Initializer;

namespace Backend.Tests
{
	/// <summary>
	/// The Initializer's four jobs, each run from Program.Main in this process (Ui plays the user:
	/// MainForm's choice, the dialog's inputs and buttons, the message boxes), against the SQL
	/// Server stand-in.
	/// </summary>
	public class InitializerTests
	{
		/// <summary>
		/// Ui.Run starts this assembly, and the expected message texts are read from it.
		/// </summary>
		static readonly Assembly Program = typeof(Init.MainForm).Assembly;
		/// <summary>
		/// Expected messages come from the program's own resource table, so the assertions follow
		/// its wording instead of copying text.
		/// </summary>
		static readonly ResourceManager Texts = new ResourceManager("Initializer.Initializer", Program);
		static string Text(string key) => Texts.GetString(key);
		/// <summary>
		/// The trailing '/' is trimmed so paths joined with "\\" match the program's, as in
		/// "{storage}\\Mailbox" below.
		/// </summary>
		static readonly string ProgramDir = Tool.BinDir.TrimEnd('/');  // Initializer.exe and Schema/ (Program.Location is xunit's shadow copy)
		/// <summary>
		/// SQL Server "host,port" form, as typed into ServerTextbox and as found in the saved
		/// connection strings.
		/// </summary>
		static string Server => "127.0.0.1," + Database.Port;

		/// <summary>
		/// The radio checked before OK decides which job form MainForm opens next (InitDBRadio,
		/// updateDBRadio, ConnStrRadio or FileGroupRadio).
		/// </summary>
		static Ui.Step Choose(string radio) => Ui.On<Init.MainForm>(f =>
		{
			Ui.Get<RadioButton>(f, radio).Checked = true;
			Ui.Click(f, "OKButton");
		});

		/// <summary>
		/// NonOKButton on MainForm ends Program.Main, so each step list closes with it.
		/// </summary>
		static Ui.Step Quit() => Ui.On<Init.MainForm>(f => Ui.Click(f, "NonOKButton"));

		/// <summary>
		/// The same server, database and sa login go into every form; choosing LoginInfoRadio is
		/// what makes the saved Init Conn String end in IsWindowAuth=False.
		/// </summary>
		static void FillLogin(Form f, string database)
		{
			Ui.Get<TextBox>(f, "ServerTextbox").Text = Server;
			Ui.Get<TextBox>(f, "DatabaseTextbox").Text = database;
			if (!(f is Init.ConnStringForm))
				Ui.Get<RadioButton>(f, "LoginInfoRadio").Checked = true;
			Ui.Get<TextBox>(f, "UidTextbox").Text = "sa";
			Ui.Get<TextBox>(f, "PwdTextbox").Text = "sa";
		}

		[Fact]
		public void CreateDatabaseBuildsSchemaFileGroupsAndKeepsInitConnString()
		{
			// Reading Database.Shared makes sure the server is up; the shared database itself is
			// not used here.
			_ = Database.Shared;  // the server
			// Eight hex digits of a new Guid, e.g. "Init3f9a0c1b", keep reruns from meeting a name
			// that already exists.
			string name = "Init" + Guid.NewGuid().ToString("N").Substring(0, 8);

			// Both Created hooks are listed first so they apply to each progress form as it opens;
			// then one message box follows the create click before the dialog and MainForm are
			// closed.
			var messages = Ui.Run(Program, 120,
				// Under the test host the program's start folder is the host's: the progress forms
				// read the scripts next to Initializer.exe.
				Ui.Created<Init.DbProgressForm>(f => Ui.Set(f, "_appPath", ProgramDir)),
				Ui.Created<Init.DbUpProgressForm>(f => Ui.Set(f, "_appPath", ProgramDir)),
				Choose("InitDBRadio"),
				Ui.On<Init.InitializerForm>(f => { FillLogin(f, name); Ui.Click(f, "CreateDatabaseButton"); }),
				Ui.Answer(),
				Ui.On<Init.InitializerForm>(f => Ui.Click(f, "NonOKButton")),
				Quit());

			// A single success box means the create ran through without any error box.
			Assert.Equal(new[] { Text("DB_UPDATE_SUCC") }, messages);
			using (var conn = new SqlConnection($"Server={Server};Database={name};UID=sa;PWD=sa"))
			{
				conn.Open();
				// The version row and a MIME map row show that the scripts' tables and seed data
				// were loaded.
				Assert.Equal("756", new SqlCommand("SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'SchemaVersion'", conn).ExecuteScalar());
				Assert.Equal("text/html", new SqlCommand("SELECT mm_type FROM McMimeMap WHERE mm_ext = 'htm'", conn).ExecuteScalar());
				// The file groups, read through their procedure.
				var groups = new List<string>();
				// The groups are read through the stored procedure, so it is checked as well as
				// the table.
				using (var reader = new SqlCommand("EXEC McFileGroupSelectAll", conn).ExecuteReader())
					while (reader.Read())
						groups.Add(reader["fg_type"] + " " + reader["fg_name"] + " " + reader["fg_path"]);
				string storage = ProgramDir;
				// A new database gets exactly two groups, of type 1 and 2, rooted at the program
				// folder.
				Assert.Equal(new[] { $"1 Mailbox {storage}\\Mailbox", $"2 Filebox {storage}\\Filebox" }, groups);
			}
			using (var key = Tool.SystemKey())
				Assert.Equal($"Server={Server};Database={name};Uid=sa;Pwd=sa;IsWindowAuth=False", key.GetValue("Init Conn String"));
		}

		[Fact]
		public void CreateRefusesAnExistingDatabase()
		{
			// The lower-cased name of the shared database is still found as existing, and the
			// message quotes the name as typed.
			var messages = Ui.Run(Program, 60,
				Choose("InitDBRadio"),
				Ui.On<Init.InitializerForm>(f => { FillLogin(f, Database.Shared.Name.ToLower()); Ui.Click(f, "CreateDatabaseButton"); }),
				Ui.Answer(),
				Ui.On<Init.InitializerForm>(f => Ui.Click(f, "NonOKButton")),
				Quit());

			Assert.Equal(new[] { string.Format(Text("DB_EXIST_MSG"), Database.Shared.Name.ToLower()) }, messages);
		}

		[Fact]
		public void UpdateReportsTheLatestVersion()
		{
			// The shared database is already current, so no progress form opens and no _appPath
			// hook is needed.
			var messages = Ui.Run(Program, 60,
				Choose("updateDBRadio"),
				Ui.On<Init.UpdatorForm>(f => { FillLogin(f, Database.Shared.Name); Ui.Click(f, "UpdateDatabaseButton"); }),
				Ui.Answer(),
				Ui.On<Init.UpdatorForm>(f => Ui.Click(f, "NonOKButton")),
				Quit());

			Assert.Equal(new[] { Text("LATEST_VERSION_MSG") }, messages);
		}

		[Fact]
		public void UpdateBringsAnOlderDatabaseToTheCurrentTablesAndProcedures()
		{
			// The fresh database is set back: a lower version, a dropped procedure and table, and
			// an empty LoginUser, all of which the update has to restore.
			var db = Database.New("Upd" + Guid.NewGuid().ToString("N").Substring(0, 8));
			db.Execute("UPDATE McGlobalConfig SET gc_attrvalue = '750' WHERE gc_attrname = 'SchemaVersion'");
			db.Execute("DROP PROCEDURE McDomainInsert");
			db.Execute("DROP TABLE McDomain");
			db.Execute("DELETE FROM LoginUser");

			// The registry points at the shared database, while the form's login names the older
			// one, so the update follows the form.
			Database.Shared.UseInRegistry();

			var messages = Ui.Run(Program, 120,
				Ui.Created<Init.DbUpProgressForm>(f => Ui.Set(f, "_appPath", ProgramDir)),
				Choose("updateDBRadio"),
				Ui.On<Init.UpdatorForm>(f => { FillLogin(f, db.Name); Ui.Click(f, "UpdateDatabaseButton"); }),
				Ui.Answer(),
				Ui.On<Init.UpdatorForm>(f => Ui.Click(f, "NonOKButton")),
				Quit());

			Assert.Equal(new[] { Text("DB_UPDATE_SUCC") }, messages);
			Assert.Equal("756", db.Scalar("SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'SchemaVersion'"));
			// LoginUser was emptied above, so this row can only come from the update.
			Assert.Equal(1, db.Scalar("SELECT COUNT(*) FROM LoginUser WHERE lu_name = 'sa|sa' AND lu_type = 1 AND lu_status = 1"));  // the Mailer's login user of sa
			using (var conn = db.Open())
				Assert.NotEqual(Guid.Empty, TORVINIA.MailCarrier.StgBase.Mcsp.McDomainInsert(conn, null, "upd.example", ""));
		}

		[Fact]
		public void ConnStringIsTestedThenWrittenInOleDbForm()
		{
			// A connection string to nowhere is planted so the assertion can only pass if the form
			// overwrote it.
			using (var key = Tool.SystemKey())
				key.SetValue("Conn String", "Provider=SQLOLEDB;Data Source=nowhere;Initial Catalog=none;User ID=x;Password=y");
			try
			{
				// Three boxes in order: refusal of OK before a test, test success, then save
				// success.
				var messages = Ui.Run(Program, 60,
					Choose("ConnStrRadio"),
					Ui.On<Init.ConnStringForm>(f =>
					{
						// Saving before a test is refused.
						FillLogin(f, Database.Shared.Name);
						// The driver text becomes the provider; the saved value writes it as
						// "PROVIDER=SQLOLEDB".
						Ui.Get<ComboBox>(f, "DriverComboBox").Text = "SQLOLEDB";
						Ui.Click(f, "OKButton");
					}),
					Ui.Answer(),
					Ui.On<Init.ConnStringForm>(f => Ui.Click(f, "ConnTestButton")),
					Ui.Answer(),
					Ui.On<Init.ConnStringForm>(f => Ui.Click(f, "OKButton")),
					Ui.Answer(),
					Quit());

				Assert.Equal(new[] { Text("DBCONN_TEST_MSG"), Text("DB_CONN_SUCC"), Text("DBCONN_SUCC") }, messages);
				using (var key = Tool.SystemKey())
					Assert.Equal($"PROVIDER=SQLOLEDB;Data Source={Server};Initial Catalog={Database.Shared.Name};User ID=sa;Password=sa;", key.GetValue("Conn String"));
			}
			finally
			{
				// Other tests read Conn String, so it is put back to the shared database whether
				// or not the asserts passed.
				Database.Shared.UseInRegistry();
			}
		}

		[Fact]
		public void FileGroupsAreListedAddedEditedAndRemoved()
		{
			var db = Database.Shared;
			db.UseInRegistry();
			// This folder is never created, so the first OK is refused with FILEGROUP_PATH_ERR and
			// the input form stays open.
			string missing = Path.Combine(db.StoragePath, "NoSuchFolder");
			string added = Tool.NewFolder("mailbox2");
			string moved = Tool.NewFolder("mailbox3");
			var lists = new List<string>();
			// Set from the input form's prefilled FgIdTextBox; it finds the list row later and the
			// table row at the end.
			string id = null;
			// Ordinal sort before joining makes a list snapshot independent of ListView order.
			Func<IEnumerable<string>, string> rows = r => string.Join(", ", r.OrderBy(x => x, StringComparer.Ordinal));
			Action<Init.FileGroupForm> keepList = f => lists.Add(rows(
				Ui.Get<ListView>(f, "MailboxListView").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text + " " + i.SubItems[2].Text)));
			Action<Init.FileGroupForm, string> pick = (f, button) =>
			{
				// Single throws unless exactly one row carries the added group's id.
				ListViewItem item = Ui.Get<ListView>(f, "MailboxListView").Items.Cast<ListViewItem>().Single(i => i.Text == id);
				item.Selected = item.Focused = true;
				Ui.Click(f, button);
			};

			var messages = Ui.Run(Program, 90,
				Choose("FileGroupRadio"),
				Ui.On<Init.FileGroupForm>(f => { keepList(f); Ui.Click(f, "AddMailboxButton"); }),
				Ui.On<Init.FileGroupInputForm>(f =>
				{
					id = Ui.Get<TextBox>(f, "FgIdTextBox").Text;
					Ui.Get<TextBox>(f, "FgPathTextBox").Text = missing;
					Ui.Click(f, "OKButton");
				}),
				Ui.Answer(),
				Ui.On<Init.FileGroupInputForm>(f =>
				{
					Ui.Get<TextBox>(f, "FgPathTextBox").Text = added;
					Ui.Get<NumericUpDown>(f, "FgWeightUpDown").Value = 50;
					Ui.Click(f, "OKButton");
				}),
				Ui.Answer(),
				Ui.On<Init.FileGroupForm>(f => { keepList(f); pick(f, "EditMailboxButton"); }),
				Ui.On<Init.FileGroupInputForm>(f => { Ui.Get<TextBox>(f, "FgPathTextBox").Text = moved; Ui.Click(f, "OKButton"); }),
				Ui.Answer(DialogResult.Yes),
				Ui.Answer(),
				Ui.On<Init.FileGroupForm>(f => { keepList(f); pick(f, "RemoveMailboxButton"); }),
				Ui.Answer(DialogResult.Yes),
				Ui.Answer(),
				Ui.On<Init.FileGroupForm>(f => { keepList(f); Ui.Click(f, "ExitButton"); }),
				Quit());

			string saved = Text("FILEGROUP_SUCC_MSG");
			Assert.Equal(new[] { Text("FILEGROUP_PATH_ERR"), saved, Text("FILEGROUP_COPY_CONFIRM_MSG"), saved, Text("FILEGROUP_REM_MSG"), saved }, messages);
			string first = Path.Combine(db.StoragePath, "Mailbox") + " 100";
			// Four snapshots: the default group at 100, plus the added one at 50, the same one
			// moved, then the default alone again.
			Assert.Equal(new[] { first, rows(new[] { first, added + " 50" }), rows(new[] { first, moved + " 50" }), first }, lists);
			// Removal deletes the row from McFileGroup, not only from the list.
			Assert.Equal(0, db.Scalar("SELECT COUNT(*) FROM McFileGroup WHERE fg_id = @id", ("@id", new Guid(id))));
		}
	}
}
