/*
 * Shows a small topmost dialog with a status message while it performs one setup action chosen by
 * the constructor's action string. An enabled timer ticks once the form is running. Its handler
 * runs the action synchronously on the UI thread and then closes the form, which ends
 * Application.Run in Main. The actions fill placeholders in a config file with the install
 * directory and a connection string built from a registry value, run openssl.exe to generate DH
 * parameters, or run InstallUtil.exe to register or unregister a snap-in DLL. Each action re-reads
 * its arguments from the process command line.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Threading;

namespace auxsetup
{
	public class WebCfgForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label DescLabel;
		private System.Windows.Forms.Timer StartTimer;

        /// <summary>
        /// Holds webcfg, dh, snapin or unsnapin; any other value makes the tick handler only close
        /// the form.
        /// </summary>
        private string _action = "";

        public WebCfgForm(string formAction, string formTitle, string formDesc)
        {
            _action = formAction;
            // The InitializeComponent() call is required for Windows Forms designer support.
            InitializeComponent();
            this.Text = formTitle;
            // Overwrites the designer's default caption and label text with the strings passed in
            // by Main.
            DescLabel.Text = formDesc;

        }
        private void StartTimer_Tick(object sender, System.EventArgs e)
        {
            // Blocks the UI thread for half a second after the dialog is already visible, before
            // the work starts.
            Thread.Sleep(500);

            if (_action == "webcfg")
                ProcessWebConfig();

            else if (_action == "dh")
                this.CreateDH();

            else if (_action == "snapin" || _action == "unsnapin")
                this.RegisterSnapin();

            // Closing the main form after the action ends the message loop, so the action runs
            // once per launch.
            this.Close();
        }

        private void ProcessWebConfig()
        {
            // GetCommandLineArgs puts the executable path at index 0, so indexes here are one
            // higher than in Main: for auxsetup -webconfig C:\x\Web.config C:\x, args[2] is the
            // file and args[3] the install directory.
            string[] args = Environment.GetCommandLineArgs();
            try
            {
                string fpath = args[2];
                string instdir = args[3];

                string connstr = this.GetConnString();

                string contents = System.IO.File.ReadAllText(fpath, Encoding.UTF8);
                contents = contents.Replace("%INSTDIR%", instdir);
                // The file is rewritten as UTF-8, and any failure, including missing arguments or
                // registry errors, is ignored.
                contents = contents.Replace("%CONNSTR%", connstr);
                System.IO.File.WriteAllText(fpath, contents, Encoding.UTF8);
            }
            catch { }
        }

        private void CreateDH()
        {
            string[] args = Environment.GetCommandLineArgs();
            try
            {
                string instdir = args[2];

                Process proc = new Process();
                proc.StartInfo.WorkingDirectory = instdir;
                proc.StartInfo.FileName = instdir + @"\openssl.exe";
                // The relative cert path resolves against the install directory, because the
                // working directory is set to it above.
                proc.StartInfo.Arguments = @"dhparam -out cert\dh1024.pem 1024";
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.RedirectStandardInput = false;
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.CreateNoWindow = true;

                proc.Start();

                // ReadToEnd returns only when the tool closes its output, so the dialog stays up
                // until openssl.exe finishes; only a Win32Exception, such as a missing executable,
                // is caught.
                string str = proc.StandardOutput.ReadToEnd();
                proc.Close();
            }
            catch (Win32Exception)
            {
            }
        }

        private void RegisterSnapin()
        {
            string[] args = Environment.GetCommandLineArgs();
            try
            {
                string instdir = args[2];
                // Both InstallUtil.exe and MceSnapin.dll are looked for in the Tools subfolder of
                // the install directory.
                instdir += @"\Tools";

                Process proc = new Process();
                proc.StartInfo.WorkingDirectory = instdir;
                proc.StartInfo.FileName = instdir + @"\InstallUtil.exe";
                if (_action == "snapin")
                    proc.StartInfo.Arguments = "MceSnapin.dll";
                else
                    proc.StartInfo.Arguments = "/u MceSnapin.dll";

                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.RedirectStandardInput = false;
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.CreateNoWindow = true;

                proc.Start();

                string str = proc.StandardOutput.ReadToEnd();
                proc.Close();
            }
            catch (Win32Exception)
            {
            }

        }


        // reading reg db
        private string GetConnString()
        {
            string connStrReg = "";
            // Returned unchanged when the registry key or its Conn String value is missing or
            // empty.
            string connStr = @"Server=(local);Database=MC7;Uid=;Pwd=";

            using (RegistryKey mainKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7\System", false))
            {
                if (mainKey != null)
                    connStrReg = (mainKey.GetValue("Conn String") as string) ?? "";
            }
            if (connStrReg != "")
            {
                string provider = GetPropValue(connStrReg, "Provider");

                string dbSvr;
                string db;
                string dbUid;
                string dbPwd;
                // Only the provider text before the first dot is compared, case-insensitively. For
                // example, Provider=SQLOLEDB.1 gives SQLOLEDB, which is found in the list, so OLE
                // DB key names are read; otherwise the Server/Database/Uid/Pwd names are read.
                if (provider != "" && "SQLOLEDB,SQLNCLI11,MSOLEDBSQL,MSOLEDBSQL19".IndexOf(provider.Split('.')[0], StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    dbSvr = GetPropValue(connStrReg, "Data Source");
                    db = GetPropValue(connStrReg, "Initial Catalog");
                    dbUid = GetPropValue(connStrReg, "User ID");
                    dbPwd = GetPropValue(connStrReg, "Password");
                }
                else
                {
                    dbSvr = GetPropValue(connStrReg, "Server");
                    db = GetPropValue(connStrReg, "Database");
                    dbUid = GetPropValue(connStrReg, "Uid");
                    dbPwd = GetPropValue(connStrReg, "Pwd");
                }

                // Keys absent from the registry string become empty values; for example,
                // Provider=SQLOLEDB.1;Data Source=srv;Initial Catalog=db gives
                // Server=srv;Database=db;Uid=;Pwd=.
                connStr = String.Format(@"Server={0};Database={1};Uid={2};Pwd={3}", dbSvr, db, dbUid, dbPwd);
            }
            return connStr;
        }

        private string GetPropValue(string source, string name)
        {
            string result = "";
            
            // Matches the key case-insensitively and captures its value up to the next semicolon
            // or the end of the string: for Server=db1;Database=x and the name Server, the result
            // is db1. The first match wins, and an absent key yields an empty string.
            Regex r = new Regex(name+"=([^;]*);{0,1}", RegexOptions.IgnoreCase);
            Match m = r.Match(source);
            if(m.Success)
            {
                result = m.Groups[1].ToString();
            }
            return result;
        }

		/// <summary>
		/// Clean up any resources being used.
        /// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container, which owns the timer, is disposed only on an explicit
			// Dispose call, not from the finalizer path.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.DescLabel = new System.Windows.Forms.Label();
            this.StartTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // DescLabel
            // 
            this.DescLabel.AutoSize = true;
            this.DescLabel.Location = new System.Drawing.Point(16, 20);
            this.DescLabel.Name = "DescLabel";
            this.DescLabel.Size = new System.Drawing.Size(187, 12);
            this.DescLabel.TabIndex = 1;
            this.DescLabel.Text = "Web.config를 수정하고 있습니다.";
            this.DescLabel.UseWaitCursor = true;
            // 
            // StartTimer
            // 
            this.StartTimer.Enabled = true;
            this.StartTimer.Tick += new System.EventHandler(this.StartTimer_Tick);
            // 
            // WebCfgForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(267, 53);
            this.ControlBox = false;
            this.Controls.Add(this.DescLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WebCfgForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Web.config 수정";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}
}
