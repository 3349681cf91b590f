namespace Initializer
{
    partial class ConnStringForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnStringForm));
            this.NonOKButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.DatabaseTab = new System.Windows.Forms.TabControl();
            this.ConnStringPage = new System.Windows.Forms.TabPage();
            this.ConnTestButton = new System.Windows.Forms.Button();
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
            this.InfoLabel1 = new System.Windows.Forms.Label();
            this.DriverLabel = new System.Windows.Forms.Label();
            this.DriverTitleLabel = new System.Windows.Forms.Label();
            this.DriverComboBox = new System.Windows.Forms.ComboBox();
            this.DatabaseTab.SuspendLayout();
            this.ConnStringPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // NonOKButton
            // 
            this.NonOKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.NonOKButton, "NonOKButton");
            this.NonOKButton.Name = "NonOKButton";
            this.NonOKButton.UseVisualStyleBackColor = true;
            this.NonOKButton.Click += new System.EventHandler(this.NonOKButton_Click);
            // 
            // OKButton
            // 
            resources.ApplyResources(this.OKButton, "OKButton");
            this.OKButton.Name = "OKButton";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // DatabaseTab
            // 
            this.DatabaseTab.Controls.Add(this.ConnStringPage);
            resources.ApplyResources(this.DatabaseTab, "DatabaseTab");
            this.DatabaseTab.Name = "DatabaseTab";
            this.DatabaseTab.SelectedIndex = 0;
            // 
            // ConnStringPage
            // 
            this.ConnStringPage.Controls.Add(this.DriverComboBox);
            this.ConnStringPage.Controls.Add(this.DriverLabel);
            this.ConnStringPage.Controls.Add(this.DriverTitleLabel);
            this.ConnStringPage.Controls.Add(this.ConnTestButton);
            this.ConnStringPage.Controls.Add(this.PwdTextbox);
            this.ConnStringPage.Controls.Add(this.PwdLabel);
            this.ConnStringPage.Controls.Add(this.UidTextbox);
            this.ConnStringPage.Controls.Add(this.UidLabel);
            this.ConnStringPage.Controls.Add(this.DatabaseTextbox);
            this.ConnStringPage.Controls.Add(this.DatabaseLabel);
            this.ConnStringPage.Controls.Add(this.LoginTitleLabel);
            this.ConnStringPage.Controls.Add(this.ServerTextbox);
            this.ConnStringPage.Controls.Add(this.DatabaseTitleLabel);
            this.ConnStringPage.Controls.Add(this.ServerLabel);
            this.ConnStringPage.Controls.Add(this.ServerTitleLabel);
            this.ConnStringPage.Controls.Add(this.InfoLabel1);
            resources.ApplyResources(this.ConnStringPage, "ConnStringPage");
            this.ConnStringPage.Name = "ConnStringPage";
            this.ConnStringPage.UseVisualStyleBackColor = true;
            // 
            // ConnTestButton
            // 
            resources.ApplyResources(this.ConnTestButton, "ConnTestButton");
            this.ConnTestButton.Name = "ConnTestButton";
            this.ConnTestButton.UseVisualStyleBackColor = true;
            this.ConnTestButton.Click += new System.EventHandler(this.ConnTestButton_Click);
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
            // InfoLabel1
            // 
            resources.ApplyResources(this.InfoLabel1, "InfoLabel1");
            this.InfoLabel1.Name = "InfoLabel1";
            // 
            // DriverLabel
            // 
            resources.ApplyResources(this.DriverLabel, "DriverLabel");
            this.DriverLabel.Name = "DriverLabel";
            // 
            // DriverTitleLabel
            // 
            resources.ApplyResources(this.DriverTitleLabel, "DriverTitleLabel");
            this.DriverTitleLabel.Name = "DriverTitleLabel";
            // 
            // DriverComboBox
            // 
            this.DriverComboBox.FormattingEnabled = true;
            this.DriverComboBox.Items.AddRange(new object[] {
            resources.GetString("DriverComboBox.Items"),
            resources.GetString("DriverComboBox.Items1"),
            resources.GetString("DriverComboBox.Items2")});
            resources.ApplyResources(this.DriverComboBox, "DriverComboBox");
            this.DriverComboBox.Name = "DriverComboBox";
            // 
            // ConnStringForm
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
            this.Name = "ConnStringForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ConnStringForm_Load);
            this.DatabaseTab.ResumeLayout(false);
            this.ConnStringPage.ResumeLayout(false);
            this.ConnStringPage.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button NonOKButton;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.TabControl DatabaseTab;
        private System.Windows.Forms.TabPage ConnStringPage;
        private System.Windows.Forms.Button ConnTestButton;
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
        private System.Windows.Forms.Label ServerTitleLabel;
        private System.Windows.Forms.Label InfoLabel1;
        private System.Windows.Forms.ComboBox DriverComboBox;
        private System.Windows.Forms.Label DriverLabel;
        private System.Windows.Forms.Label DriverTitleLabel;
    }
}
