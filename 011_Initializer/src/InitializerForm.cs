/*
 * Lets the user enter a SQL Server name, database name and login, test a connection, create and
 * update the database, and store the settings. Text moves between the boxes and the _server,
 * _database, _uid and _pwd fields through UpdateData, which Load wires to DoDataExchange. Each
 * button handler first pulls the view into those fields, then copies them into the shared _dbConn.
 * _isWindowsAuth is kept in step by the radio handler, not by the exchange, and it decides which
 * login controls are enabled.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace Initializer
{
	public class InitializerForm : Form
	{
		// MC7DBのデータベース接続文字列を作成する処理に与えるデータ群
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
		/// Null until Load adds DoDataExchange, so every handler below depends on Load having run
		/// first.
		/// </summary>
		private DDX UpdateData;

		// ビュー
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabPage DatabasePage;
		private System.Windows.Forms.Label InfoLabel2;
		private System.Windows.Forms.Label InfoLabel1;
		private System.Windows.Forms.TabControl DatabaseTab;
		private System.Windows.Forms.Label ServerTitleLabel;
		private System.Windows.Forms.TextBox PwdTextbox;
		private System.Windows.Forms.Label PwdLabel;
		private System.Windows.Forms.TextBox UidTextbox;
		private System.Windows.Forms.Label UidLabel;
		private System.Windows.Forms.TextBox DatabaseTextbox;
		private System.Windows.Forms.Label DatabaseLabel;
		private System.Windows.Forms.Label LoginTitleLabel;
		private System.Windows.Forms.TextBox ServerTextbox;
		private System.Windows.Forms.Label DatabaseTitleLabel;
		private System.Windows.Forms.Label ServerLabel;
		private System.Windows.Forms.RadioButton LoginInfoRadio;
		private System.Windows.Forms.RadioButton WindowsAuthRadio;
		private System.Windows.Forms.Button ConnTestButton;
		private System.Windows.Forms.Button CreateDatabaseButton;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.Button NonOKButton;
		
		public InitializerForm()
		{
			InitializeComponent();
		}

		// ------------------------
		// ・InitializerForm.Load
		// ・初期化処理
		// ------------------------
		private void InitializerForm_Load( object sender, System.EventArgs e )
		{
			UpdateData += new DDX( DoDataExchange );

			// When stored values load, they fill the fields and boxes, including the
			// authentication mode; otherwise _isWindowsAuth keeps its false default, so login mode
			// is shown.
			if ( _dbConn.InitLoadDatabaseConnectionString() )
			{
				// Web.configの保存値を取得した場合の処理
				_server = _dbConn.Server;
				_database = _dbConn.Database;
				_uid = _dbConn.Uid;
				_pwd = _dbConn.Pwd;
				_isWindowsAuth = _dbConn.IsWindowsAuth;
				UpdateData( false );
			}
			else
			{
				// Web.configの保存値をとれなかった場合
				// 規定値を設定する
				ServerTextbox.Focus();
				// Only the database and user get defaults; _server and _pwd stay null.
				_database = "MC7";
				_uid = "sa";
				UpdateData( false );
			}

			// Must come after the data exchange: it replaces the designer's checked Windows radio
			// with the mode held in _isWindowsAuth.
			InitializeRadioButton();
		}

		// -------------------
		// ・ConnTestButton.Click
		// ・接続テスト
		// -------------------
		private void ConnTestButton_Click( object sender, System.EventArgs e )
		{
			UpdateData( true );

			// 設定された情報で接続文字列を生成し、データベースに接続してみる。
			String connstr = ( _isWindowsAuth ) ? String.Format( Initializer.CONNSTR_02, _server ) : String.Format( Initializer.CONNSTR_01, _server, _uid, _pwd );
			SqlConnection conn = new SqlConnection( connstr );
			try
			{
				// A failure to open is reported with the exception's message instead of
				// propagating, and the finally block closes the connection either way.
				conn.Open();
				MessageBox.Show( Initializer.DB_CONN_SUCC, Initializer.DB_MGR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information );
			}
			catch ( Exception ex )
			{
				MessageBox.Show( ex.Message, Initializer.DBCONN_MGR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
			finally
			{
				conn.Close();
			}
		}

		// ------------------------------------
		// ・CreateDatabaseButton.Click 
		// ・データベース作成ボタンクリック処理
		// ------------------------------------
		private void CreateDatabaseButton_Click( object sender, System.EventArgs e )
		{						
			UpdateData( true );

			// The progress dialogs read these values through _dbConn, so they must be copied
			// before either dialog opens.
			_dbConn.Server = _server;
			_dbConn.Database = _database;
			_dbConn.Uid = _uid;
			_dbConn.Pwd = _pwd;
			_dbConn.IsWindowsAuth = _isWindowsAuth;

			// データベース作成
			DbProgressForm pf = new DbProgressForm();
			pf.DbConn = _dbConn;
			// The update dialog runs only if creation returns OK, and the save runs only if both
			// dialogs return OK; cancelling either one skips it.
			if ( pf.ShowDialog() == DialogResult.OK )
			{
				// 更新
				DbUpProgressForm dbups = new DbUpProgressForm();
				dbups.DbConn = _dbConn;
				if ( dbups.ShowDialog() == DialogResult.OK )
				{
					// Web.config
					_dbConn.SaveInitDatabaseConnectionString();
				}
			}
		}

		// --------------------
		// ・OKButton.Click
		// ・OKボタンクリック処理
		// --------------------
		private void OKButton_Click( object sender, System.EventArgs e )
		{
			UpdateData( true );
			// Copies the values into _dbConn and closes without calling any save method.
			_dbConn.Server = _server;
			_dbConn.Database = _database;
			_dbConn.Uid = _uid;
			_dbConn.Pwd = _pwd;
			_dbConn.IsWindowsAuth = _isWindowsAuth;
			Close();
		}

		// -----------------------
		// ・ApplyButton.Click
		// ・適用ボタンクリック処理
		// -----------------------
		private void ApplyButton_Click( object sender, System.EventArgs e )
		{
			UpdateData( true );

			_dbConn.Server = _server;
			_dbConn.Database = _database;
			_dbConn.Uid = _uid;
			_dbConn.Pwd = _pwd;
			_dbConn.IsWindowsAuth = _isWindowsAuth;

			// Builds the connection string from the values copied just above, so that copy must
			// come first, then saves it.
			_dbConn.MakeDatabaseConnectionString();
			_dbConn.SaveDatabaseConnectionString();

			// 適用ボタンを Gray する
			Button bt = ( Button )sender;
			// Disables the button that raised the click, so the same values cannot be applied
			// twice in a row.
			bt.Enabled = false;
		}

		// --------------------
		// ・NonOKButton.Click
		// ・Cancelボタンクリック処理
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
			// Raised on both checking and unchecking, so the flag follows the Windows radio either
			// way; the login radio shares its container and needs no handler.
			_isWindowsAuth = ( WindowsAuthRadio.Checked ) ? true : false;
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
			// For example, _isWindowsAuth true disables both user and password labels and boxes,
			// yet their text is still read by DoDataExchange.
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
		
		/// <summary>
		/// Disposes the designer's components container only when disposing is true, then lets the
		/// base form release its controls.
		/// </summary>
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

		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InitializerForm));
            this.DatabasePage = new System.Windows.Forms.TabPage();
            this.CreateDatabaseButton = new System.Windows.Forms.Button();
            this.ConnTestButton = new System.Windows.Forms.Button();
            this.LoginInfoRadio = new System.Windows.Forms.RadioButton();
            this.WindowsAuthRadio = new System.Windows.Forms.RadioButton();
            this.PwdTextbox = new System.Windows.Forms.TextBox();
            this.PwdLabel = new System.Windows.Forms.Label();
            this.UidTextbox = new System.Windows.Forms.TextBox();
            this.UidLabel = new System.Windows.Forms.Label();
            this.DatabaseTextbox = new System.Windows.Forms.TextBox();
            this.DatabaseLabel = new System.Windows.Forms.Label();
            this.LoginTitleLabel = new System.Windows.Forms.Label();
            this.ServerTextbox = new System.Windows.Forms.TextBox();
            this.DatabaseTitleLabel = new System.Windows.Forms.Label();
            this.ServerLabel = new System.Windows.Forms.Label();
            this.ServerTitleLabel = new System.Windows.Forms.Label();
            this.InfoLabel2 = new System.Windows.Forms.Label();
            this.InfoLabel1 = new System.Windows.Forms.Label();
            this.DatabaseTab = new System.Windows.Forms.TabControl();
            this.OKButton = new System.Windows.Forms.Button();
            this.NonOKButton = new System.Windows.Forms.Button();
            this.DatabasePage.SuspendLayout();
            this.DatabaseTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // DatabasePage
            // 
            resources.ApplyResources(this.DatabasePage, "DatabasePage");
            this.DatabasePage.Controls.Add(this.CreateDatabaseButton);
            this.DatabasePage.Controls.Add(this.ConnTestButton);
            this.DatabasePage.Controls.Add(this.LoginInfoRadio);
            this.DatabasePage.Controls.Add(this.WindowsAuthRadio);
            this.DatabasePage.Controls.Add(this.PwdTextbox);
            this.DatabasePage.Controls.Add(this.PwdLabel);
            this.DatabasePage.Controls.Add(this.UidTextbox);
            this.DatabasePage.Controls.Add(this.UidLabel);
            this.DatabasePage.Controls.Add(this.DatabaseTextbox);
            this.DatabasePage.Controls.Add(this.DatabaseLabel);
            this.DatabasePage.Controls.Add(this.LoginTitleLabel);
            this.DatabasePage.Controls.Add(this.ServerTextbox);
            this.DatabasePage.Controls.Add(this.DatabaseTitleLabel);
            this.DatabasePage.Controls.Add(this.ServerLabel);
            this.DatabasePage.Controls.Add(this.ServerTitleLabel);
            this.DatabasePage.Controls.Add(this.InfoLabel2);
            this.DatabasePage.Controls.Add(this.InfoLabel1);
            this.DatabasePage.Name = "DatabasePage";
            this.DatabasePage.UseVisualStyleBackColor = true;
            // 
            // CreateDatabaseButton
            // 
            resources.ApplyResources(this.CreateDatabaseButton, "CreateDatabaseButton");
            this.CreateDatabaseButton.Name = "CreateDatabaseButton";
            this.CreateDatabaseButton.UseVisualStyleBackColor = true;
            this.CreateDatabaseButton.Click += new System.EventHandler(this.CreateDatabaseButton_Click);
            // 
            // ConnTestButton
            // 
            resources.ApplyResources(this.ConnTestButton, "ConnTestButton");
            this.ConnTestButton.Name = "ConnTestButton";
            this.ConnTestButton.UseVisualStyleBackColor = true;
            this.ConnTestButton.Click += new System.EventHandler(this.ConnTestButton_Click);
            // 
            // LoginInfoRadio
            // 
            resources.ApplyResources(this.LoginInfoRadio, "LoginInfoRadio");
            this.LoginInfoRadio.Name = "LoginInfoRadio";
            this.LoginInfoRadio.UseVisualStyleBackColor = true;
            // 
            // WindowsAuthRadio
            // 
            resources.ApplyResources(this.WindowsAuthRadio, "WindowsAuthRadio");
            this.WindowsAuthRadio.Checked = true;
            this.WindowsAuthRadio.Name = "WindowsAuthRadio";
            this.WindowsAuthRadio.TabStop = true;
            this.WindowsAuthRadio.UseVisualStyleBackColor = true;
            this.WindowsAuthRadio.CheckedChanged += new System.EventHandler(this.WindowsAuthRadio_CheckedChanged);
            // 
            // PwdTextbox
            // 
            resources.ApplyResources(this.PwdTextbox, "PwdTextbox");
            this.PwdTextbox.Name = "PwdTextbox";
            this.PwdTextbox.UseSystemPasswordChar = true;
            // 
            // PwdLabel
            // 
            resources.ApplyResources(this.PwdLabel, "PwdLabel");
            this.PwdLabel.Name = "PwdLabel";
            // 
            // UidTextbox
            // 
            resources.ApplyResources(this.UidTextbox, "UidTextbox");
            this.UidTextbox.Name = "UidTextbox";
            // 
            // UidLabel
            // 
            resources.ApplyResources(this.UidLabel, "UidLabel");
            this.UidLabel.Name = "UidLabel";
            // 
            // DatabaseTextbox
            // 
            resources.ApplyResources(this.DatabaseTextbox, "DatabaseTextbox");
            this.DatabaseTextbox.Name = "DatabaseTextbox";
            // 
            // DatabaseLabel
            // 
            resources.ApplyResources(this.DatabaseLabel, "DatabaseLabel");
            this.DatabaseLabel.Name = "DatabaseLabel";
            // 
            // LoginTitleLabel
            // 
            resources.ApplyResources(this.LoginTitleLabel, "LoginTitleLabel");
            this.LoginTitleLabel.Name = "LoginTitleLabel";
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
            // ServerLabel
            // 
            resources.ApplyResources(this.ServerLabel, "ServerLabel");
            this.ServerLabel.Name = "ServerLabel";
            // 
            // ServerTitleLabel
            // 
            resources.ApplyResources(this.ServerTitleLabel, "ServerTitleLabel");
            this.ServerTitleLabel.Name = "ServerTitleLabel";
            // 
            // InfoLabel2
            // 
            resources.ApplyResources(this.InfoLabel2, "InfoLabel2");
            this.InfoLabel2.Name = "InfoLabel2";
            // 
            // InfoLabel1
            // 
            resources.ApplyResources(this.InfoLabel1, "InfoLabel1");
            this.InfoLabel1.Name = "InfoLabel1";
            // 
            // DatabaseTab
            // 
            resources.ApplyResources(this.DatabaseTab, "DatabaseTab");
            this.DatabaseTab.Controls.Add(this.DatabasePage);
            this.DatabaseTab.Name = "DatabaseTab";
            this.DatabaseTab.SelectedIndex = 0;
            // 
            // OKButton
            // 
            resources.ApplyResources(this.OKButton, "OKButton");
            this.OKButton.Name = "OKButton";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // NonOKButton
            // 
            resources.ApplyResources(this.NonOKButton, "NonOKButton");
            this.NonOKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.NonOKButton.Name = "NonOKButton";
            this.NonOKButton.UseVisualStyleBackColor = true;
            this.NonOKButton.Click += new System.EventHandler(this.NonOKButton_Click);
            // 
            // InitializerForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.NonOKButton;
            this.Controls.Add(this.NonOKButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.DatabaseTab);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InitializerForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.InitializerForm_Load);
            this.DatabasePage.ResumeLayout(false);
            this.DatabasePage.PerformLayout();
            this.DatabaseTab.ResumeLayout(false);
            this.ResumeLayout(false);

		}
	}
}
