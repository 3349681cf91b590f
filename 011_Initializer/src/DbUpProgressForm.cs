/*
 * Upgrades an existing database to the newest schema while a modal dialog shows progress. Load
 * starts a one-shot timer, the tick launches a BackgroundWorker, and DoWork runs its steps on one
 * SqlConnection. The shared _isRaiseError and _errorMessage fields carry the first failure from
 * step to step. The connection names the target database from the start, and DoWork catches
 * anything thrown outside the steps, prefixing it with DB_INIT_ERR. On completion the form shows
 * either the error or a success message and sets the DialogResult.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Threading;
using System.Collections.Generic;

namespace Initializer {
	public class DbUpProgressForm : Form {
		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;

		private Button NonOKButton;
		private ProgressBar InitProgressBar;
		private Label StatusLabel;
		private System.Windows.Forms.Timer InitTimer;
		private System.ComponentModel.BackgroundWorker InitBgWorker;

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) components.Dispose();
			}

			base.Dispose(disposing);
		}
		/// <summary>
		/// ControlBox is off, so the title bar has no close button. The dialog closes through its
		/// button or through the DialogResult set on completion.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DbUpProgressForm));
			this.NonOKButton = new System.Windows.Forms.Button();
			this.InitProgressBar = new System.Windows.Forms.ProgressBar();
			this.StatusLabel = new System.Windows.Forms.Label();
			this.InitTimer = new System.Windows.Forms.Timer(this.components);
			this.InitBgWorker = new System.ComponentModel.BackgroundWorker();
			this.SuspendLayout();
			// 
			// NonOKButton
			// 
			resources.ApplyResources(this.NonOKButton, "NonOKButton");
			this.NonOKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.NonOKButton.Name = "NonOKButton";
			this.NonOKButton.UseVisualStyleBackColor = true;
			// 
			// InitProgressBar
			// 
			resources.ApplyResources(this.InitProgressBar, "InitProgressBar");
			this.InitProgressBar.Name = "InitProgressBar";
			// 
			// StatusLabel
			// 
			resources.ApplyResources(this.StatusLabel, "StatusLabel");
			this.StatusLabel.Name = "StatusLabel";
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
			// DbUpProgressForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ControlBox = false;
			this.Controls.Add(this.StatusLabel);
			this.Controls.Add(this.NonOKButton);
			this.Controls.Add(this.InitProgressBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DbUpProgressForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.DbUpProgressForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private DBConnStr _dbConn;
		public DBConnStr DbConn { get { return _dbConn; } set { _dbConn = value; } }
		/// <summary>
		/// The folder that holds the Schema update scripts.
		/// </summary>
		string _appPath = Application.StartupPath;

		string _errorMessage = "";
		/// <summary>
		/// The batch count of the running script. The worker thread writes it, and ProgressChanged
		/// reads it on the UI thread.
		/// </summary>
		int _progressMaximum;
		bool _isRaiseError = false;

		Encoding _encode = Encoding.UTF8;


		public DbUpProgressForm() {
			InitializeComponent();
		}

		private void DbUpProgressForm_Load(object sender, EventArgs e) {
			InitProgressBar.Minimum = 0;
			// Starting at 0 keeps the bar empty until the first script reports its batch count.
			InitProgressBar.Maximum = 0;

			// start progress
			InitTimer.Interval = 50;
			// The one-shot 50 ms timer lets the dialog appear before the tick starts the worker.
			InitTimer.Start();
		}

		private void InitTimer_Tick(object sender, EventArgs e) {
			InitTimer.Stop();

			EnableCancelButton(false);
			SetStatusText(Initializer.DB_UPDATING);

			InitBgWorker.RunWorkerAsync();
		}

		#region background worker event handler

		private void InitBgWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
			// create connection object
			SqlConnection conn = new SqlConnection();
			// The database already exists, so its name is in the connection string from the start.
			if (_dbConn.IsWindowsAuth)
				conn.ConnectionString = string.Format(Initializer.CONNSTR_04, _dbConn.Server, _dbConn.Database);
			else
				conn.ConnectionString = string.Format(Initializer.CONNSTR_03, _dbConn.Server, _dbConn.Database, _dbConn.Uid, _dbConn.Pwd);

			try {
				// check database version
				CheckDatabaseVersion(conn);

				// update database
				var ver = "";
				// GetSchemaVersion has no catch of its own, so a failure there ends up in the
				// catch below.
				if(!_isRaiseError) ver = GetSchemaVersion(conn);

				if (!_isRaiseError) {
					int[] arrSchemaVersion = new int[] {
						610, 620, 650, 660, 670, 671, 700, 703,
						710, 713, 714, 715, 716, 721, 722, 725,
						730, 731, 732,
						740, 741, 742, 743, 744,
						750, 751, 752, 753, 754, 755, 756,
						-1
					};
					
					int schemaVersion = 600;
					// A version that is not an integer makes TryParse leave 0, so every script
					// runs. A stored 753 runs scripts 754, 755 and 756.
					int.TryParse(ver, out schemaVersion);

					for (int i = 0; arrSchemaVersion[i] != -1 && !_isRaiseError; i++) {
						if (schemaVersion < arrSchemaVersion[i])
							UpdateDatabase(conn, string.Format(@"{0}\Schema\Update{1}.sql", _appPath, arrSchemaVersion[i]));
					}

					// The stored procedure refresh runs only for databases below 756, after all
					// the table updates. It is skipped when an earlier update failed.
					if(schemaVersion < 756 && !_isRaiseError) UpdateDatabase(conn, string.Format(@"{0}\Schema\UpdateSp756.sql", _appPath));
				}
			}
			catch (Exception exc) {
				// Exceptions thrown outside the steps' own handlers are turned into the flag here,
				// so the completion handler needs only _isRaiseError.
				_isRaiseError = true;
				_errorMessage = string.Format("{0}: {1}", Initializer.DB_INIT_ERR, exc.Message);
			}
			finally {
				EnableCancelButton(true);
			}
		}

		private void InitBgWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e) {
			if (InitProgressBar.Maximum != _progressMaximum)
				InitProgressBar.Maximum = _progressMaximum;
			InitProgressBar.Value = e.ProgressPercentage;
		}

		/// <summary>
		/// On success, a confirmation message is shown before the OK result closes the dialog.
		/// </summary>
		private void InitBgWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e) {
			// Check Error
			if (_isRaiseError) {
				MessageBox.Show(_errorMessage, Initializer.DB_UPDATE_ERR, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				DialogResult = DialogResult.Cancel;
			}
			else {
				MessageBox.Show(Initializer.DB_UPDATE_SUCC, Initializer.DB_MGR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				DialogResult = DialogResult.OK;
			}
		}

		#endregion

		#region Functions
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
		/// Opens and closes the connection itself and lets exceptions propagate to DoWork. Returns
		/// "600" when no SchemaVersion row exists, or null when the value is DBNull.
		/// </summary>
		private string GetSchemaVersion(SqlConnection conn) {
			string ret = "600";

			try {
				conn.Open();

				string sqlString = string.Format("USE {0} ", QuoteName(_dbConn.Database)) +
													 "SELECT gc_attrvalue as version FROM McGlobalConfig WHERE gc_attrname='SchemaVersion'";

				SqlCommand sqlCommand = new SqlCommand(sqlString, conn);
				SqlDataReader reader = sqlCommand.ExecuteReader();

				while (reader.Read()) {
					ret = (reader["version"] as string);
				}
				reader.Close();
			}
			finally {
				conn.Close();
			}

			return ret;
		}

		/// <summary>
		/// A missing file returns false and records no error. A line that is exactly GO ends a
		/// batch. The first failing batch records the script path, its SQL and the server message,
		/// which stops the update loop in DoWork.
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
					cmd.CommandTimeout = 0;

					cmd.CommandText = str = string.Format("USE {0}", QuoteName(_dbConn.Database));
					try	{
						conn.Open();
						cmd.ExecuteNonQuery();
					}
					catch { }
					finally {
						conn.Close();
					}
				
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
				_errorMessage = string.Format("{0}\n{1}\n{2}", sqlUpdate, str, e.Message);
			}
			finally {
				InitBgWorker.ReportProgress(0);
			}

			return ret;
		}

		#endregion

		#region cross-thread access

		/// <summary>
		/// Invoke runs this same method on the UI thread and waits until the label is set.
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

		private void EnableCancelButton(bool value) {
			if (this.InvokeRequired) {
				EnableButtonCallback d = new EnableButtonCallback(EnableCancelButton);
				Invoke(d, new object[] { value });
			}
			else {
				NonOKButton.Enabled = value;
			}
		}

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
