/*
 * Builds a new database on a SQL Server instance from script files stored beside the application,
 * while a modal dialog shows progress. The caller assigns DbConn before showing the form. Load
 * resolves the script paths, and a one-shot timer then starts a BackgroundWorker whose DoWork runs
 * the setup steps in a fixed order on one SqlConnection. Most steps catch their own exceptions and
 * record the first failure in the shared _isRaiseError and _errorMessage fields, and DoWork skips
 * every later step once the flag is set. The completion handler turns that state into a message
 * box and a Cancel or OK DialogResult.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Threading;
using System.Collections.Generic;

namespace Initializer {
	public class DbProgressForm : Form {
		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;

		private ProgressBar InitProgressBar;
		private Button NonOKButton;
		private System.Windows.Forms.Timer InitTimer;
		private System.ComponentModel.BackgroundWorker InitBgWorker;
		private Label StatusLabel;

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout and text come from the form's resources. The wiring that matters is the Load
		/// handler, the timer tick and the worker's three handlers. The button's DialogResult of
		/// Cancel lets it close the dialog whenever it is enabled.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DbProgressForm));
            this.InitProgressBar = new System.Windows.Forms.ProgressBar();
            this.NonOKButton = new System.Windows.Forms.Button();
            this.InitTimer = new System.Windows.Forms.Timer(this.components);
            this.InitBgWorker = new System.ComponentModel.BackgroundWorker();
            this.StatusLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // InitProgressBar
            // 
            resources.ApplyResources(this.InitProgressBar, "InitProgressBar");
            this.InitProgressBar.Name = "InitProgressBar";
            // 
            // NonOKButton
            // 
            resources.ApplyResources(this.NonOKButton, "NonOKButton");
            this.NonOKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.NonOKButton.Name = "NonOKButton";
            this.NonOKButton.UseVisualStyleBackColor = true;
            // 
            // InitTimer
            // 
            this.InitTimer.Tick += new System.EventHandler(this.InitTimer_Tick);
            // 
            // InitBgWorker
            // 
            this.InitBgWorker.WorkerReportsProgress = true;
            this.InitBgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.InitBgWorker_DoWork);
            this.InitBgWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.InitBgWorker_ProgressChanged);
            this.InitBgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.InitBgWorker_RunWorkerCompleted);
            // 
            // StatusLabel
            // 
            resources.ApplyResources(this.StatusLabel, "StatusLabel");
            this.StatusLabel.Name = "StatusLabel";
            // 
            // DbProgressForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.StatusLabel);
            this.Controls.Add(this.NonOKButton);
            this.Controls.Add(this.InitProgressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DbProgressForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ProgressForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Holds the server, the credentials and the target database name. It must be assigned
		/// before the form is shown, because DoWork dereferences it.
		/// </summary>
		private DBConnStr _dbConn;
		public DBConnStr DbConn { get { return _dbConn; } set { _dbConn = value; } }
		/// <summary>
		/// The folder of the running executable, which is the root for every script path and for
		/// the storage path.
		/// </summary>
		string _appPath = Application.StartupPath;

		/// <summary>
		/// Full paths of the four setup scripts, filled in by ProgressForm_Load from format strings
		/// that take the application folder as {0}.
		/// </summary>
		string _sqlBase = "";
		string _sqlSp = "";
		string _sqlInit = "";
		string _sqlMimeMap = "";
		string _storagePath = "";

		/// <summary>
		/// _errorMessage and _isRaiseError are the shared failure state: the first step that fails
		/// sets both, and DoWork checks the flag before each later step.
		/// </summary>
		string _errorMessage = "";
		/// <summary>
		/// The batch count of the script currently running. The worker thread writes it, and
		/// ProgressChanged copies it into the bar on the UI thread.
		/// </summary>
		int _progressMaximum;
		bool _isRaiseError = false;
		bool _isOverwrite = false;

		/// <summary>
		/// Every script file is read as UTF-8.
		/// </summary>
		Encoding _encode = Encoding.UTF8;


		public DbProgressForm() {
			InitializeComponent();
		}

		private void ProgressForm_Load(object sender, EventArgs e) {
			InitProgressBar.Minimum = 0;
			_sqlBase = string.Format(Initializer.DB_SCHEMA_01, _appPath);
			_sqlSp = string.Format(Initializer.DB_SCHEMA_02, _appPath);
			_sqlInit = string.Format(Initializer.DB_SCHEMA_03, _appPath);
			_sqlMimeMap = string.Format(Initializer.DB_SCHEMA_04, _appPath);
			// Every occurrence of "Tools" in the application path becomes "Storage". For example,
			// C:\App\Tools gives C:\App\Storage, which is the base for the file-group paths
			// inserted by InitFileGroup.
			_storagePath = _appPath.Replace("Tools", "Storage");

			// start progress
			InitTimer.Interval = 50;
			// The 50 ms timer defers the work until the message loop is running, so the dialog is
			// drawn before the worker starts.
			InitTimer.Start();

		}

		private void InitTimer_Tick(object sender, EventArgs e) {
			// Stopping first makes the tick fire only once, so RunWorkerAsync is called only once;
			// calling it again while the worker is busy would throw.
			InitTimer.Stop();

			// The button stays disabled for the whole run, and the finally block in DoWork enables
			// it again.
			EnableCancelButton(false);
			SetStatusText(Initializer.DB_CONNECTING);

			InitBgWorker.RunWorkerAsync();
		}

		#region background worker event handler

		private void InitBgWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
			// create connection object
			SqlConnection conn = new SqlConnection();
			// Until the database exists, the connection names only the server: CONNSTR_02 for
			// Windows authentication, or CONNSTR_01 with the user id and password.
			if (_dbConn.IsWindowsAuth)
				conn.ConnectionString = string.Format(Initializer.CONNSTR_02, _dbConn.Server);
			else
				conn.ConnectionString = string.Format(Initializer.CONNSTR_01, _dbConn.Server, _dbConn.Uid, _dbConn.Pwd);

			// There is no catch here. An exception not handled inside a step, for example from
			// Open or GetSchemaVersion below, ends DoWork and reaches RunWorkerCompleted as
			// e.Error.
			try {
				// check database version
				if(!_isRaiseError) CheckDatabaseVersion(conn);

				// check exists database
				if(!_isRaiseError) FindDatabase(conn);

				// create database
				if (!_isRaiseError) {
					if(!_isOverwrite) CreateDatabase(conn);
				}

				// set database name
				if(!_isRaiseError) {
					// From here on the connection string also names the new database, so the table
					// and data scripts run inside it.
					if (_dbConn.IsWindowsAuth)
						conn.ConnectionString = string.Format(Initializer.CONNSTR_04, _dbConn.Server, _dbConn.Database);
					else
						conn.ConnectionString = string.Format(Initializer.CONNSTR_03, _dbConn.Server, _dbConn.Database, _dbConn.Uid, _dbConn.Pwd);
				}

				// create tables
				if(!_isRaiseError) CreateTable(conn);

				// create InitMailserverInfo.sql
				if(!_isRaiseError) InitMailServerInfo(conn);

				if (!_isRaiseError) {
					conn.Open();
					// Returns the stored SchemaVersion text, or "600" when that row is missing.
					string ver = GetSchemaVersion(conn);
					conn.Close();

					// Script numbers in ascending order, ended by the -1 sentinel. Each entry n
					// maps to Schema\Update{n}.sql under the application folder.
					int[] arrSchemaVersion = new int[] {
						610, 620, 650, 660, 670, 671, 700, 703,
						710, 713, 714, 715, 716, 721, 722, 725,
						730, 731, 732,
						740, 741, 742, 743, 744,
						750, 751, 752, 753, 754, 755, 756,
						-1
					};
					
					int schemaVersion = 600;
					// TryParse overwrites the 600 default. Text that is not an integer, or null,
					// yields 0, so every script in the list then runs.
					int.TryParse(ver, out schemaVersion);

					// Runs, in list order, every script numbered above the current version, and
					// stops after the first recorded failure. For example, version 740 runs
					// scripts 741 through 756.
					for (int i = 0; arrSchemaVersion[i] != -1 && !_isRaiseError; i++) {
						if (schemaVersion < arrSchemaVersion[i])
							UpdateDatabase(conn, string.Format(@"{0}\Schema\Update{1}.sql", _appPath, arrSchemaVersion[i]));
					}
				}

				// create Sp.sql
				if(!_isRaiseError) CreateStoredProcedure(conn);

				// create MimeMap.sql
				if(!_isRaiseError) InitMimeMapInfo(conn);

				// create file groups
				if(!_isRaiseError) InitFileGroup(conn);
			}
			finally {
				// Runs even when a step throws, so the button is usable again before the
				// completion handler shows its message.
				EnableCancelButton(true);
			}
		}

		/// <summary>
		/// Runs on the UI thread. Maximum is refreshed from _progressMaximum before Value is set,
		/// so each script's range applies. A script of 12 batches reports 0 to 11 against a maximum
		/// of 12, then 0 when it ends.
		/// </summary>
		private void InitBgWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e) {
			if (InitProgressBar.Maximum != _progressMaximum)
				InitProgressBar.Maximum = _progressMaximum;
			InitProgressBar.Value = e.ProgressPercentage;
		}

		/// <summary>
		/// An exception that escaped DoWork counts as a failure only if no step recorded one first,
		/// so the earliest message is the one shown. Setting DialogResult closes the modal dialog
		/// with Cancel or OK.
		/// </summary>
		private void InitBgWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e) {
			// Check Error
			if (e.Error != null && !_isRaiseError) {
				_isRaiseError = true;
				_errorMessage = e.Error.Message;
			}
			if (_isRaiseError) {
				MessageBox.Show(_errorMessage, Initializer.DB_INIT_ERR, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				DialogResult = DialogResult.Cancel;
			}
			else {
				DialogResult = DialogResult.OK;
			}
		}

		#endregion

		/// <summary>
		/// Wraps a name in square brackets and doubles any ]. For example, "a]b" becomes "[a]]b]",
		/// and null becomes "[]". Every database name placed into SQL text goes through this.
		/// </summary>
		private static string QuoteName(string name) {
			return "[" + (name ?? "").Replace("]", "]]") + "]";
		}

		private void CheckDatabaseVersion(SqlConnection conn) {
			string sqlString = "SELECT @@VERSION";

			SqlDataReader reader = null;
			try { 
				conn.Open();

				SqlCommand sqlCommand = new SqlCommand(sqlString, conn);
				reader = sqlCommand.ExecuteReader();

				reader.Read();
				if ((reader[0] as string).IndexOf("Microsoft SQL Server  2000") == 0) {
					_isRaiseError = true;
					_errorMessage = Initializer.DB_VER_ERROR;
				}
			}
			catch (Exception e) {
				_isRaiseError = true;
				_errorMessage = e.Message;
			}
			finally {
				if (reader != null) reader.Close();

				conn.Close();
			}
		}

		/// <summary>
		/// Expects an already open connection and leaves it open; the caller closes it. The last
		/// row read wins, and with no row the result stays "600". A DBNull value comes back as
		/// null.
		/// </summary>
		private string GetSchemaVersion(SqlConnection conn) {
			string sqlString = string.Format("USE {0} ", QuoteName(_dbConn.Database)) +
												 "SELECT gc_attrvalue as version FROM McGlobalConfig WHERE gc_attrname='SchemaVersion'";

			SqlCommand sqlCommand = new SqlCommand(sqlString, conn);
			SqlDataReader reader = sqlCommand.ExecuteReader();

			string ret = "600";
			while (reader.Read()) {
				ret = (reader["version"] as string);
			}
			reader.Close();

			return ret;
		}


		/// <summary>
		/// When the file is missing, returns false without touching the error state, so that script
		/// is skipped and the next one still runs. Otherwise it splits the file into batches,
		/// switches to the target database, and runs each batch on a freshly opened connection.
		/// </summary>
		private bool UpdateDatabase(SqlConnection conn, string sqlUpdate) {
			bool ret = false;
			var str = "";

			var filename = sqlUpdate.Substring(sqlUpdate.LastIndexOf("\\") + 1);
			SetStatusText(string.Format("[{1}] {0}", Initializer.DB_UPDATING, filename));

			if(!File.Exists(sqlUpdate)) return false;

			try {
				using (var sr = new StreamReader(sqlUpdate, _encode)) {
					var arrStr = new List<string>();
					var curStr = "";
					// A line ends a batch only when it is exactly GO, in any letter case and with
					// no spaces; every other line is kept with CRLF appended. For example, the
					// lines A, go, B give the batches "A\r\n" and "B\r\n". A final batch with no
					// closing GO is added after the loop.
					while ((str = sr.ReadLine()) != null) {
						if (str.ToUpper() == "GO" && str.Length == 2) {
							arrStr.Add(curStr);
							curStr = "";
						}
						else {
							curStr += str;
							curStr += "\r\n";
						}
					}
					if (curStr != "") arrStr.Add(curStr);

					_progressMaximum = arrStr.Count;

					var cmd = new SqlCommand();
					cmd.Connection = conn;
					// A timeout of 0 lets long update batches run with no time limit.
					cmd.CommandTimeout = 0;

					cmd.CommandText = str = string.Format("USE {0}", QuoteName(_dbConn.Database));
					// A failing USE is ignored here; the batches then run in whichever database
					// the connection string names.
					try {
						conn.Open();
						cmd.ExecuteNonQuery();
					}
					catch { }
					finally {
						conn.Close();
					}

					// str always holds the batch being run, so the error message can name the
					// failing SQL. Batches that ran before it stay applied.
					for (int i = 0; i < arrStr.Count; i++) {
						cmd.CommandText = str = arrStr[i];
						conn.Open();
						cmd.ExecuteNonQuery();
						conn.Close();
						InitBgWorker.ReportProgress(i);
					}

					ret = true;
				}
			}
			catch (Exception e) {
				_isRaiseError = true;
				// The message has three lines: the script path, the failing SQL text and the
				// server error.
				_errorMessage = string.Format("{0}\n{1}\n{2}", sqlUpdate, str, e.Message);
			}
			finally {
				// Resetting to 0 leaves the bar empty for the next step.
				InitBgWorker.ReportProgress(0);
			}

			return ret;
		}

		/// <summary>
		/// Lists the server's databases with sp_databases and records DB_EXIST_MSG when any name
		/// matches the target, ignoring letter case. That stops the whole setup, so an existing
		/// database is not rebuilt.
		/// </summary>
		private void FindDatabase(SqlConnection conn) {
			string sqlString;

			sqlString = "exec sp_databases";

			SqlDataReader reader = null;
			try {
				SqlCommand cmd = new SqlCommand(sqlString, conn);

				conn.Open();
				reader = cmd.ExecuteReader();

				if (reader.HasRows) {
					while (reader.Read()) {
						if (string.Compare((String)reader["DATABASE_NAME"], _dbConn.Database, true) == 0) {
							_errorMessage = string.Format(Initializer.DB_EXIST_MSG, _dbConn.Database);
							_isRaiseError = true;
						}
					}
				}
			}
			catch (Exception e) {
				_isRaiseError = true;
				_errorMessage = e.Message;
			}
			finally {
				reader.Close();
				conn.Close();
			}
		}

		/// <summary>
		/// Creates the target database with a fixed collation, then sets simple recovery,
		/// auto-shrink and auto-close. Each statement opens and closes the connection. A failure
		/// stops at that statement and records its message, while the statements before it stay
		/// applied.
		/// </summary>
		private void CreateDatabase(SqlConnection conn) {
			string str = "";
			
			SetStatusText(Initializer.DB_INIT_MSG);

			try {
				// create database
				str = string.Format("CREATE DATABASE {0} COLLATE Korean_Wansung_CI_AS ", QuoteName(_dbConn.Database));
				SqlCommand cmd = new SqlCommand(str, conn);
				conn.Open();
				cmd.ExecuteNonQuery();
				conn.Close();

				// modify option
				str = string.Format("ALTER DATABASE {0} SET RECOVERY SIMPLE, AUTO_SHRINK ON, AUTO_CLOSE ON ", QuoteName(_dbConn.Database));
				cmd.CommandText = str;
				conn.Open();
				cmd.ExecuteNonQuery();
				conn.Close();

				// USE DATABASE
				str = string.Format("USE {0}", QuoteName(_dbConn.Database));
				cmd.CommandText = str;
				conn.Open();
				cmd.ExecuteNonQuery();
				conn.Close();
			}
			catch (Exception e) {
				_isRaiseError = true;
				_errorMessage = e.Message;
			}
		}

		/// <summary>
		/// Runs the base schema script batch by batch, splitting on GO as UpdateDatabase does, but
		/// with the default command timeout and no USE step; it relies on the connection string
		/// naming the database. A missing file throws from the StreamReader constructor and is
		/// recorded like any other failure.
		/// </summary>
		private void CreateTable(SqlConnection conn) {
			string str = "";

			SetStatusText(Initializer.TABLE_INIT_MSG);

			try {
				using (var sr = new StreamReader(_sqlBase, _encode)) {
					var arrStr = new List<string>();
					var curStr = "";
					while ((str = sr.ReadLine()) != null) {
						if (str.ToUpper() == "GO" && str.Length == 2) {
							arrStr.Add(curStr);
							curStr = "";
						}
						else {
							curStr += str;
							curStr += "\r\n";
						}
					}
					if (curStr != "") arrStr.Add(curStr);

					_progressMaximum = arrStr.Count;

					var cmd = new SqlCommand();
					cmd.Connection = conn;

					for (int i = 0; i < arrStr.Count; i++) {
						cmd.CommandText = arrStr[i];
						conn.Open();
						cmd.ExecuteNonQuery();
						conn.Close();
						InitBgWorker.ReportProgress(i);
					}
				}
			}
			catch (Exception e) {
				_isRaiseError = true;
				_errorMessage = e.Message;
			}
			finally {
				InitBgWorker.ReportProgress(0);
			}
		}

		/// <summary>
		/// Uses the same batch runner for the stored procedure script. In DoWork's order it runs
		/// after all the schema updates.
		/// </summary>
		private void CreateStoredProcedure(SqlConnection conn) {
			string str = "";

			SetStatusText(Initializer.SP_INIT_MSG);

			try {
				using (var sr = new StreamReader(_sqlSp, _encode)) {
					var arrStr = new List<string>();
					var curStr = "";
					while ((str = sr.ReadLine()) != null) {
						if (str.ToUpper() == "GO" && str.Length == 2) {
							arrStr.Add(curStr);
							curStr = "";
						}
						else {
							curStr += str;
							curStr += "\r\n";
						}
					}
					if (curStr != "") arrStr.Add(curStr);

					_progressMaximum = arrStr.Count;

					var cmd = new SqlCommand();
					cmd.Connection = conn;

					for (int i = 0; i < arrStr.Count; i++) {
						cmd.CommandText = arrStr[i];
						conn.Open();
						cmd.ExecuteNonQuery();
						conn.Close();
						InitBgWorker.ReportProgress(i);
					}
				}
			}
			catch (Exception e) {
				_isRaiseError = true;
				_errorMessage = e.Message;
			}
			finally {
				InitBgWorker.ReportProgress(0);
			}
		}

		/// <summary>
		/// Uses the same batch runner for the mail-server data script. In DoWork's order it runs
		/// right after the tables are created and before the schema updates.
		/// </summary>
		private void InitMailServerInfo(SqlConnection conn) {
			string str = "";

			SetStatusText(Initializer.MAILSERVER_INIT_MSG);

			try {
				using (var sr = new StreamReader(_sqlInit, _encode)) {
					var arrStr = new List<string>();
					var curStr = "";
					while ((str = sr.ReadLine()) != null) {
						if (str.ToUpper() == "GO" && str.Length == 2) {
							arrStr.Add(curStr);
							curStr = "";
						}
						else {
							curStr += str;
							curStr += "\r\n";
						}
					}
					if (curStr != "") arrStr.Add(curStr);

					_progressMaximum = arrStr.Count;

					var cmd = new SqlCommand();
					cmd.Connection = conn;

					for (int i = 0; i < arrStr.Count; i++) {
						cmd.CommandText = arrStr[i];
						conn.Open();
						cmd.ExecuteNonQuery();
						conn.Close();
						InitBgWorker.ReportProgress(i);
					}
				}
			}
			catch (Exception e) {
				_isRaiseError = true;
				_errorMessage = e.Message;
			}
			finally {
				InitBgWorker.ReportProgress(0);
			}
		}

		/// <summary>
		/// Uses the same batch runner for the MIME mapping script.
		/// </summary>
		private void InitMimeMapInfo(SqlConnection conn) {
			string str = "";

			SetStatusText(Initializer.MIMEMAP_INIT_MSG);

			try {
				using (var sr = new StreamReader(_sqlMimeMap, _encode)) {
					var arrStr = new List<string>();
					var curStr = "";
					while ((str = sr.ReadLine()) != null) {
						if (str.ToUpper() == "GO" && str.Length == 2) {
							arrStr.Add(curStr);
							curStr = "";
						}
						else {
							curStr += str;
							curStr += "\r\n";
						}
					}
					if (curStr != "") arrStr.Add(curStr);

					_progressMaximum = arrStr.Count;

					var cmd = new SqlCommand();
					cmd.Connection = conn;

					for (int i = 0; i < arrStr.Count; i++) {
						cmd.CommandText = arrStr[i];
						conn.Open();
						cmd.ExecuteNonQuery();
						conn.Close();
						InitBgWorker.ReportProgress(i);
					}
				}
			}
			catch (Exception e) {
				_isRaiseError = true;
				_errorMessage = e.Message;
			}
			finally {
				InitBgWorker.ReportProgress(0);
			}
		}

		/// <summary>
		/// Inserts the Filebox and Mailbox rows of McFileGroup in one command, with fixed ids, a
		/// weight of 100 and the paths passed as parameters. ExecuteNonQuery returns the rows
		/// affected by both inserts together, and any count above 2 is turned into
		/// FILEGROUP_INIT_ERR.
		/// </summary>
		private void InitFileGroup(SqlConnection conn) {
			try {
				SqlCommand cmd = new SqlCommand();
				cmd.Connection = conn;

				string mbPath = string.Format(@"{0}\Mailbox", _storagePath);
				string fbPath = string.Format(@"{0}\Filebox", _storagePath);

				cmd.CommandText = "INSERT INTO dbo.McFileGroup(fg_id, fg_type, fg_name, fg_path, fg_weight) VALUES ('512162eb-889c-48eb-b1c3-887d27d63413', 2, 'Filebox', @fbPath, 100) " +
														"INSERT INTO dbo.McFileGroup(fg_id, fg_type, fg_name, fg_path, fg_weight) VALUES ('7f1d19cb-9553-4785-836f-f3165d44a0f1', 1, 'Mailbox', @mbPath, 100)";
				cmd.Parameters.AddWithValue("@fbPath", fbPath);
				cmd.Parameters.AddWithValue("@mbPath", mbPath);
				conn.Open();
				if (cmd.ExecuteNonQuery() > 2)
					throw new Exception(Initializer.FILEGROUP_INIT_ERR);

			}
			catch (Exception e) {
				_isRaiseError = true;
				_errorMessage = e.Message;
			}
			finally {
				conn.Close();
			}
		}

		#region cross-thread access

		/// <summary>
		/// Called from the worker thread. Invoke runs this same method again on the UI thread and
		/// blocks until the label has been updated.
		/// </summary>
		private void SetStatusText(string text) {
			// InvokeRequired required compares the thread ID of the
			// calling thread to the thread ID of the creating thread.
			// If these threads are different, it returns true.
			if (this.InvokeRequired) {
				SetTextCallback d = new SetTextCallback(SetStatusText);
				Invoke(d, new object[] { text });
			}
			else {
				StatusLabel.Text = text;
			}
		}

		/// <summary>
		/// Marshals the button's Enabled state to the UI thread in the same way as SetStatusText.
		/// </summary>
		private void EnableCancelButton(bool value) {
			if (this.InvokeRequired) {
				EnableButtonCallback d = new EnableButtonCallback(EnableCancelButton);
				Invoke(d, new object[] { value });
			}
			else {
				NonOKButton.Enabled = value;
			}
		}

		/// <summary>
		/// Marshals closing the form to the UI thread in the same way.
		/// </summary>
		private void CloseWindow() {
			if (this.InvokeRequired) {
				CloseWindowCallback d = new CloseWindowCallback(CloseWindow);
				Invoke(d);
			}
			else {
				Close();
			}
		}

		private delegate void SetTextCallback(string text);
		private delegate void EnableButtonCallback(bool value);
		private delegate void CloseWindowCallback();

		#endregion
	}
}
