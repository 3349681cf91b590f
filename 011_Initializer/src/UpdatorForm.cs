/*
 * Keeps the connection settings in private fields that sit between the text boxes and a DBConnStr.
 * Load fills them from the saved settings or from defaults and pushes them to the view. The update
 * button pulls them back and copies them into _dbConn. It then reads SchemaVersion over its own
 * connection and, when that is older than LatestSchemaVersion, hands _dbConn to DbUpProgressForm.
 * The authentication choice travels through the radio button handler instead of the data exchange.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using TORVINIA.MailCarrier.StgBase;

namespace Initializer
{
	/// <summary>
	/// Collects server, database and login settings of an existing database and brings it up to
	/// the current schema through DbUpProgressForm. A database whose SchemaVersion is already the
	/// latest is only reported.
	/// </summary>
	public class UpdatorForm : Form
	{
		// The SchemaVersion the last update script of DbUpProgressForm leads to.
		private const int LatestSchemaVersion = 756;

		// 更新するデータベースの接続情報
		private DBConnStr _dbConn = new DBConnStr();

		// ビューとのデータの交換用
		private string _server;
		private string _database;
		private string _uid;
		private string _pwd;
		private bool _isWindowsAuth;

		// デリゲート
		private delegate void DDX( bool dx );
		/// <summary>
		/// Bound to DoDataExchange in Load: true copies the view to the fields and false copies the
		/// fields to the view. A call made before Load finds it null.
		/// </summary>
		private DDX UpdateData;

		// ビュー
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabControl DatabaseTab;
		private System.Windows.Forms.TabPage DatabasePage;
		private System.Windows.Forms.Label InfoLabel1;
		private System.Windows.Forms.Label ServerTitleLabel;
		private System.Windows.Forms.Label ServerLabel;
		private System.Windows.Forms.TextBox ServerTextbox;
		private System.Windows.Forms.Label DatabaseTitleLabel;
		private System.Windows.Forms.Label DatabaseLabel;
		private System.Windows.Forms.TextBox DatabaseTextbox;
		private System.Windows.Forms.Label LoginTitleLabel;
		private System.Windows.Forms.RadioButton WindowsAuthRadio;
		private System.Windows.Forms.RadioButton LoginInfoRadio;
		private System.Windows.Forms.Label UidLabel;
		private System.Windows.Forms.TextBox UidTextbox;
		private System.Windows.Forms.Label PwdLabel;
		private System.Windows.Forms.TextBox PwdTextbox;
		private System.Windows.Forms.Button UpdateDatabaseButton;
		private System.Windows.Forms.Button NonOKButton;

		public UpdatorForm()
		{
			InitializeComponent();
		}

		// ------------------------
		// ・UpdatorForm.Load
		// ・初期化処理
		// ------------------------
		private void UpdatorForm_Load( object sender, System.EventArgs e )
		{
			UpdateData += new DDX( DoDataExchange );

			// The settings saved by the last database creation, else the defaults.
			if ( _dbConn.InitLoadDatabaseConnectionString() )
			{
				_server = _dbConn.Server;
				_database = _dbConn.Database;
				_uid = _dbConn.Uid;
				_pwd = _dbConn.Pwd;
				_isWindowsAuth = _dbConn.IsWindowsAuth;
			}
			else
			{
				// _server stays null, so the server box starts empty, and _isWindowsAuth stays
				// false, which leaves the login fields enabled.
				_database = "MC7";
				_uid = "sa";
			}
			UpdateData( false );
			ServerTextbox.Focus();

			// Runs after the fields are set, so the radio buttons and the enabled login fields
			// follow _isWindowsAuth.
			InitializeRadioButton();
		}

		// ------------------------------------
		// ・UpdateDatabaseButton.Click
		// ・データベース更新ボタンクリック処理
		// ------------------------------------
		private void UpdateDatabaseButton_Click( object sender, System.EventArgs e )
		{
			// Only the text boxes are read back; _isWindowsAuth is already kept up to date by
			// WindowsAuthRadio_CheckedChanged.
			UpdateData( true );

			_dbConn.Server = _server;
			_dbConn.Database = _database;
			_dbConn.Uid = _uid;
			_dbConn.Pwd = _pwd;
			_dbConn.IsWindowsAuth = _isWindowsAuth;

			int schemaVersion;
			if ( !ReadSchemaVersion( out schemaVersion ) )
			{
				// ReadSchemaVersion has already shown the error.
				return;
			}

			// For example, 755 goes on to the update, while 756 or more only shows the message.
			if ( schemaVersion >= LatestSchemaVersion )
			{
				MessageBox.Show( Initializer.LATEST_VERSION_MSG, Initializer.DB_MGR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information );
				return;
			}

			// 更新
			DbUpProgressForm dbups = new DbUpProgressForm();
			// The dialog gets this same DBConnStr object, holding the settings just entered.
			dbups.DbConn = _dbConn;
			dbups.ShowDialog();
		}

		// -----------------------
		// ・ReadSchemaVersion
		// ・McGlobalConfig の SchemaVersion を読む
		// -----------------------
		private bool ReadSchemaVersion( out int schemaVersion )
		{
			schemaVersion = 0;

			// Windows authentication formats only the server and database; otherwise the user id
			// and password are added.
			String connstr = ( _isWindowsAuth ) ? String.Format( Initializer.CONNSTR_04, _server, _database ) : String.Format( Initializer.CONNSTR_03, _server, _database, _uid, _pwd );
			SqlConnection conn = new SqlConnection( connstr );
			try
			{
				conn.Open();
				string ver;
				Mcsp.McGlobalConfigGetValue( conn, "SchemaVersion", out ver );
				// A missing or non-numeric value leaves 0, which counts as older than any schema
				// and so leads to an update.
				int.TryParse( ver, out schemaVersion );
				return true;
			}
			catch ( Exception ex )
			{
				MessageBox.Show( ex.Message, Initializer.DB_UPDATE_ERR, MessageBoxButtons.OK, MessageBoxIcon.Error );
				return false;
			}
			finally
			{
				conn.Close();
			}
		}

		// --------------------
		// ・NonOKButton.Click
		// ・閉じるボタンクリック処理
		// --------------------
		private void NonOKButton_Click( object sender, System.EventArgs e )
		{
			Close();
		}

		// ------------------------------
		// ・WindowsAuthRadio.CheckedChanged
		// ・認証方式ラジオボタンの処理
		// ------------------------------
		private void WindowsAuthRadio_CheckedChanged( object sender, System.EventArgs e )
		{
			// Only WindowsAuthRadio has a handler; checking LoginInfoRadio unchecks it, so this
			// runs for either choice.
			_isWindowsAuth = WindowsAuthRadio.Checked;
			InitializeRadioButton();
		}

		// ------------------------------
		// ・InitializeRadioButton
		// ・認証方式ラジオボタンの初期化処理
		// ------------------------------
		private void InitializeRadioButton()
		{
			if ( _isWindowsAuth )
			{
				WindowsAuthRadio.Checked = true;
			}
			else
			{
				LoginInfoRadio.Checked = true;
			}
			// Disabled boxes keep their text, so a password typed earlier is still read by
			// DoDataExchange.
			UidLabel.Enabled = PwdLabel.Enabled = UidTextbox.Enabled = PwdTextbox.Enabled = ( !_isWindowsAuth );
		}

		// -----------------------
		// ・DoDataExchange
		// ・ViewとModelの橋渡し処理
		// -----------------------
		private void DoDataExchange( bool dx )
		{
			if ( dx )
			{
				// ビューからモデルへ
				_server = ServerTextbox.Text;
				_database = DatabaseTextbox.Text;
				_uid = UidTextbox.Text;
				_pwd = PwdTextbox.Text;
			}
			else
			{
				// モデルからビューへ
				ServerTextbox.Text = _server;
				DatabaseTextbox.Text = _database;
				UidTextbox.Text = _uid;
				PwdTextbox.Text = _pwd;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Texts and layout come from the form's resources; NonOKButton is the CancelButton, so
		/// Escape also closes the form.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdatorForm));
			this.DatabaseTab = new System.Windows.Forms.TabControl();
			this.DatabasePage = new System.Windows.Forms.TabPage();
			this.InfoLabel1 = new System.Windows.Forms.Label();
			this.ServerTitleLabel = new System.Windows.Forms.Label();
			this.ServerLabel = new System.Windows.Forms.Label();
			this.ServerTextbox = new System.Windows.Forms.TextBox();
			this.DatabaseTitleLabel = new System.Windows.Forms.Label();
			this.DatabaseLabel = new System.Windows.Forms.Label();
			this.DatabaseTextbox = new System.Windows.Forms.TextBox();
			this.LoginTitleLabel = new System.Windows.Forms.Label();
			this.WindowsAuthRadio = new System.Windows.Forms.RadioButton();
			this.LoginInfoRadio = new System.Windows.Forms.RadioButton();
			this.UidLabel = new System.Windows.Forms.Label();
			this.UidTextbox = new System.Windows.Forms.TextBox();
			this.PwdLabel = new System.Windows.Forms.Label();
			this.PwdTextbox = new System.Windows.Forms.TextBox();
			this.UpdateDatabaseButton = new System.Windows.Forms.Button();
			this.NonOKButton = new System.Windows.Forms.Button();
			this.DatabaseTab.SuspendLayout();
			this.DatabasePage.SuspendLayout();
			this.SuspendLayout();
			// 
			// DatabaseTab
			// 
			resources.ApplyResources(this.DatabaseTab, "DatabaseTab");
			this.DatabaseTab.Controls.Add(this.DatabasePage);
			this.DatabaseTab.Name = "DatabaseTab";
			this.DatabaseTab.SelectedIndex = 0;
			// 
			// DatabasePage
			// 
			resources.ApplyResources(this.DatabasePage, "DatabasePage");
			this.DatabasePage.Controls.Add(this.UpdateDatabaseButton);
			this.DatabasePage.Controls.Add(this.PwdTextbox);
			this.DatabasePage.Controls.Add(this.PwdLabel);
			this.DatabasePage.Controls.Add(this.UidTextbox);
			this.DatabasePage.Controls.Add(this.UidLabel);
			this.DatabasePage.Controls.Add(this.LoginInfoRadio);
			this.DatabasePage.Controls.Add(this.WindowsAuthRadio);
			this.DatabasePage.Controls.Add(this.LoginTitleLabel);
			this.DatabasePage.Controls.Add(this.DatabaseTextbox);
			this.DatabasePage.Controls.Add(this.DatabaseLabel);
			this.DatabasePage.Controls.Add(this.DatabaseTitleLabel);
			this.DatabasePage.Controls.Add(this.ServerTextbox);
			this.DatabasePage.Controls.Add(this.ServerLabel);
			this.DatabasePage.Controls.Add(this.ServerTitleLabel);
			this.DatabasePage.Controls.Add(this.InfoLabel1);
			this.DatabasePage.Name = "DatabasePage";
			this.DatabasePage.UseVisualStyleBackColor = true;
			// 
			// InfoLabel1
			// 
			resources.ApplyResources(this.InfoLabel1, "InfoLabel1");
			this.InfoLabel1.Name = "InfoLabel1";
			// 
			// ServerTitleLabel
			// 
			resources.ApplyResources(this.ServerTitleLabel, "ServerTitleLabel");
			this.ServerTitleLabel.Name = "ServerTitleLabel";
			// 
			// ServerLabel
			// 
			resources.ApplyResources(this.ServerLabel, "ServerLabel");
			this.ServerLabel.Name = "ServerLabel";
			// 
			// ServerTextbox
			// 
			resources.ApplyResources(this.ServerTextbox, "ServerTextbox");
			this.ServerTextbox.Name = "ServerTextbox";
			// 
			// DatabaseTitleLabel
			// 
			resources.ApplyResources(this.DatabaseTitleLabel, "DatabaseTitleLabel");
			this.DatabaseTitleLabel.Name = "DatabaseTitleLabel";
			// 
			// DatabaseLabel
			// 
			resources.ApplyResources(this.DatabaseLabel, "DatabaseLabel");
			this.DatabaseLabel.Name = "DatabaseLabel";
			// 
			// DatabaseTextbox
			// 
			resources.ApplyResources(this.DatabaseTextbox, "DatabaseTextbox");
			this.DatabaseTextbox.Name = "DatabaseTextbox";
			// 
			// LoginTitleLabel
			// 
			resources.ApplyResources(this.LoginTitleLabel, "LoginTitleLabel");
			this.LoginTitleLabel.Name = "LoginTitleLabel";
			// 
			// WindowsAuthRadio
			// 
			resources.ApplyResources(this.WindowsAuthRadio, "WindowsAuthRadio");
			this.WindowsAuthRadio.Name = "WindowsAuthRadio";
			this.WindowsAuthRadio.UseVisualStyleBackColor = true;
			this.WindowsAuthRadio.CheckedChanged += new System.EventHandler(this.WindowsAuthRadio_CheckedChanged);
			// 
			// LoginInfoRadio
			// 
			resources.ApplyResources(this.LoginInfoRadio, "LoginInfoRadio");
			this.LoginInfoRadio.Name = "LoginInfoRadio";
			this.LoginInfoRadio.UseVisualStyleBackColor = true;
			// 
			// UidLabel
			// 
			resources.ApplyResources(this.UidLabel, "UidLabel");
			this.UidLabel.Name = "UidLabel";
			// 
			// UidTextbox
			// 
			resources.ApplyResources(this.UidTextbox, "UidTextbox");
			this.UidTextbox.Name = "UidTextbox";
			// 
			// PwdLabel
			// 
			resources.ApplyResources(this.PwdLabel, "PwdLabel");
			this.PwdLabel.Name = "PwdLabel";
			// 
			// PwdTextbox
			// 
			resources.ApplyResources(this.PwdTextbox, "PwdTextbox");
			this.PwdTextbox.Name = "PwdTextbox";
			this.PwdTextbox.UseSystemPasswordChar = true;
			// 
			// UpdateDatabaseButton
			// 
			resources.ApplyResources(this.UpdateDatabaseButton, "UpdateDatabaseButton");
			this.UpdateDatabaseButton.Name = "UpdateDatabaseButton";
			this.UpdateDatabaseButton.UseVisualStyleBackColor = true;
			this.UpdateDatabaseButton.Click += new System.EventHandler(this.UpdateDatabaseButton_Click);
			// 
			// NonOKButton
			// 
			resources.ApplyResources(this.NonOKButton, "NonOKButton");
			this.NonOKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.NonOKButton.Name = "NonOKButton";
			this.NonOKButton.UseVisualStyleBackColor = true;
			this.NonOKButton.Click += new System.EventHandler(this.NonOKButton_Click);
			// 
			// UpdatorForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.NonOKButton;
			this.Controls.Add(this.NonOKButton);
			this.Controls.Add(this.DatabaseTab);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdatorForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.UpdatorForm_Load);
			this.DatabaseTab.ResumeLayout(false);
			this.DatabasePage.ResumeLayout(false);
			this.DatabasePage.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
