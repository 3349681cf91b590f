/*
 * Edits web push settings, with the flag and the key pair held directly in controls, so the
 * properties read and write them without cached state. CreateKeys runs an external tool to
 * generate a pair, then fills the text boxes or shows the failure in ErrorLabel. Page_PreRender
 * lets AJAX requests refresh those controls.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Web.UI;
using Telerik.Web.UI;
using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_WebPush : System.Web.UI.UserControl
{
    public string Apply
    {
        get { return (WebPushCheckBox.Checked ? "true" : "false"); }
        // Only the exact string "true" checks the box; any other value unchecks it.
        set { WebPushCheckBox.Checked = (value == "true" ? true : false); }
    }

    public string PublicKey
    {
        get { return PublicKeyTextBox.Text;  }
        set { PublicKeyTextBox.Text = value; }
    }

    public string PrivateKey
    {
        get { return PrivateKeyTextBox.Text; }
        set { PrivateKeyTextBox.Text = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Enabled here only on the first request and only at schema version 744 or later.
        if (!IsPostBack && GlobalConfig.SchemaVersion >= 744)
        {
            CreateKeyButton.Enabled = true;
        }
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        RadAjaxManager ajaxManager = RadAjaxManager.GetCurrent(this.Page);
        ajaxManager.AjaxSettings.AddAjaxSetting(ajaxManager, PublicKeyTextBox);
        ajaxManager.AjaxSettings.AddAjaxSetting(ajaxManager, PrivateKeyTextBox);
        ajaxManager.AjaxSettings.AddAjaxSetting(ajaxManager, ErrorLabel);
    }

    public void CreateKeys()
    {
        Process process = new Process();
        // Mono takes the program's folder (where its libraries are) from the path up to the last /.
        process.StartInfo.FileName = (AppSetting.AppPath + @"\Tools\WebPush\evleria.exe").Replace('\\', System.IO.Path.DirectorySeparatorChar);
        process.StartInfo.Arguments = "createkey";
        process.StartInfo.RedirectStandardOutput = true;
        process.StartInfo.RedirectStandardInput = false;
        process.StartInfo.UseShellExecute = false;
        process.StartInfo.CreateNoWindow = true;

        try
        {
            process.Start();
            // ReadToEnd returns once the tool closes its output, so this blocks for the tool's
            // whole run.
            string output = process.StandardOutput.ReadToEnd();
            // Success means output starting with OK plus exactly two more space-separated tokens:
            // "OK P K" gives public key P and private key K. Any other output is shown as an
            // error.
            if (output.IndexOf("OK") == 0)
            {
                string[] tokens = output.Split(' ');
                if (tokens.Length == 3)
                {
                    PublicKeyTextBox.Text = tokens[1];
                    PrivateKeyTextBox.Text = tokens[2];
                }
                else
                {
                    ErrorLabel.Text = output;
                }
            }
            else
            {
                ErrorLabel.Text = output;
            }
            process.Close();
        }
        catch (Win32Exception ex)
        {
            ErrorLabel.Text = ex.Message;
        }
    }
}
