/*
 * Start menu that opens one of four tool dialogs chosen with radio buttons. OK runs the chosen
 * tool modally and leaves this menu open for the next choice, while Cancel closes the menu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Initializer
{
	public class MainForm : Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label InfoLabel2;
		private System.Windows.Forms.Label InfoLabel1;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.Button NonOKButton;
		private System.Windows.Forms.RadioButton FileGroupRadio;
		private System.Windows.Forms.RadioButton ConnStrRadio;
		private System.Windows.Forms.RadioButton InitDBRadio;
		private System.Windows.Forms.RadioButton updateDBRadio;

		public MainForm()
		{
			InitializeComponent();
		}

		private void OKButton_Click( object sender, System.EventArgs e )
		{
			RunSelectedMenu();
		}

		private void NonOKButton_Click( object sender, EventArgs e )
		{
			// The button is also the form's CancelButton, so pressing Esc ends the menu the same
			// way.
			this.Close();
		}

		// -------------------------
		// ・RunSelectedMenu
		// ・メニュー項目を実行
		// -------------------------
		private void RunSelectedMenu()
		{
			// Radios are tested in the order initialize, update, connection string; anything else,
			// including the state where no radio is checked, opens the file group tool.
			if ( InitDBRadio.Checked )
			{
				RunInitDBManager();
				return;
			}
			else if ( updateDBRadio.Checked )
			{
				RunUpdateDBManager();
				return;
			}
			else if ( ConnStrRadio.Checked )
			{
				RunConnStringManager();
				return;
			}
			else
			{
				RunFileGroupManager();
				return;
			}
		}
		private void RunInitDBManager()
		{
			// データベース作成
			InitializerForm form = new InitializerForm();
			// Blocks until the dialog closes; a new form is built on every run, so nothing carries
			// over between runs.
			form.ShowDialog();
		}
		private void RunUpdateDBManager()
		{
			// データベース更新
			UpdatorForm form = new UpdatorForm();
			form.ShowDialog();
		}

		private void RunConnStringManager()
		{
			// データベース接続文字列作成
			ConnStringForm form = new ConnStringForm();
			form.ShowDialog();
		}
		private void RunFileGroupManager()
		{
			FileGroupForm form = new FileGroupForm();
			form.ShowDialog();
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

		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.FileGroupRadio = new System.Windows.Forms.RadioButton();
            this.ConnStrRadio = new System.Windows.Forms.RadioButton();
            this.updateDBRadio = new System.Windows.Forms.RadioButton();
            this.InitDBRadio = new System.Windows.Forms.RadioButton();
            this.InfoLabel2 = new System.Windows.Forms.Label();
            this.InfoLabel1 = new System.Windows.Forms.Label();
            this.OKButton = new System.Windows.Forms.Button();
            this.NonOKButton = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.FileGroupRadio);
            this.panel1.Controls.Add(this.ConnStrRadio);
            this.panel1.Controls.Add(this.updateDBRadio);
            this.panel1.Controls.Add(this.InitDBRadio);
            this.panel1.Controls.Add(this.InfoLabel2);
            this.panel1.Controls.Add(this.InfoLabel1);
            this.panel1.Name = "panel1";
            // 
            // FileGroupRadio
            // 
            resources.ApplyResources(this.FileGroupRadio, "FileGroupRadio");
            this.FileGroupRadio.Name = "FileGroupRadio";
            this.FileGroupRadio.TabStop = true;
            this.FileGroupRadio.UseVisualStyleBackColor = true;
            // 
            // ConnStrRadio
            // 
            resources.ApplyResources(this.ConnStrRadio, "ConnStrRadio");
            this.ConnStrRadio.Name = "ConnStrRadio";
            this.ConnStrRadio.TabStop = true;
            this.ConnStrRadio.UseVisualStyleBackColor = true;
            // 
            // updateDBRadio
            // 
            resources.ApplyResources(this.updateDBRadio, "updateDBRadio");
            this.updateDBRadio.Name = "updateDBRadio";
            this.updateDBRadio.TabStop = true;
            this.updateDBRadio.UseVisualStyleBackColor = true;
            // 
            // InitDBRadio
            // 
            resources.ApplyResources(this.InitDBRadio, "InitDBRadio");
            this.InitDBRadio.Name = "InitDBRadio";
            this.InitDBRadio.TabStop = true;
            this.InitDBRadio.UseVisualStyleBackColor = true;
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
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.NonOKButton;
            this.Controls.Add(this.NonOKButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

		}
	}
}
