/*
 * Edits the settings that switch the blocking on for SMTP, POP3 and IMAP, along with the list of
 * exempt IP entries. The first load reads three true/false values and one semicolon-separated
 * exception string into checkboxes and a list box. Entries are added through an AJAX request and
 * removed by selection, changing only the list box until Apply runs. Apply, allowed only for
 * system administrators, writes every value back, sets each service's request flag, notifies the
 * services, logs the change and runs a client script.
 */
using System;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.WebSDK;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.SystemLib;

public partial class Rtds_RtdsConfig : System.Web.UI.Page
{
    override protected void InitializeCulture()
    {
        string locale = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(locale);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(locale);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Other administrators still see the values, but Apply is disabled, and the click
            // handler checks the group again.
            if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
                ApplyButton.Enabled = false;

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();

                string value;
                
                Mcsp.McGlobalConfigGetValue(conn, "RTDS-SMTPR-Apply", out value);
                // The comparison is lower-cased, so "True" or "TRUE" also checks the box.
                SmtpCheckBox.Checked = (value.ToLower() == "true");

                Mcsp.McGlobalConfigGetValue(conn, "RTDS-POP3-Apply", out value);
                Pop3CheckBox.Checked = (value.ToLower() == "true");

                Mcsp.McGlobalConfigGetValue(conn, "RTDS-IMAP-Apply", out value);
                ImapCheckBox.Checked = (value.ToLower() == "true");

                // The exception list lives in the second config table and is parsed into list
                // items by AddIpToList.
                Mcsp.McGlobalConfig2GetValue(conn, "RTDS-Exception", out value);
                AddIpToList(value);
            }
            finally
            {
                conn.Close();
            }
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
            return;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();

            Mcsp.McGlobalConfigUpdate(conn, "RTDS-SMTPR-Apply", SmtpCheckBox.Checked ? "true" : "false");
            Mcsp.McGlobalConfigUpdate(conn, "RTDS-POP3-Apply", Pop3CheckBox.Checked ? "true" : "false");
            Mcsp.McGlobalConfigUpdate(conn, "RTDS-IMAP-Apply", ImapCheckBox.Checked ? "true" : "false");
            // The list is written back in the same prefixed, semicolon-separated form that
            // AddIpToList reads.
            Mcsp.McGlobalConfig2Update(conn, "RTDS-Exception", GetIPsFromList());

            // Each service's request flag is set before its change notice goes out.
            Mcsp.McSmtprSetReqFlag(conn);
            Mcsp.McPop3SetReqFlag(conn);
            Mcsp.McImapSetReqFlag(conn);
            OptionNotifier.NotifySmtprOptionChange();
            OptionNotifier.NotifyPop3OptionChange();
            OptionNotifier.NotifyImapOptionChange();

            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
                WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
                String.Format("RTDS 설정 수정: SMTP({0}) POP3({1}) IMAP({2})",
                    SmtpCheckBox.Checked.ToString().ToLower(), Pop3CheckBox.Checked.ToString().ToLower(), ImapCheckBox.Checked.ToString().ToLower()));

            // Calls the page's client function OptionChangeApplied after the save has succeeded.
            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);
        }
        finally
        {
            conn.Close();
        }
    }

    protected void RemoveButton_Click(object sender, EventArgs e)
    {
        if (ExceptListBox.SelectedIndex != -1)
            ExceptListBox.Items.RemoveAt(ExceptListBox.SelectedIndex);
    }

    protected void RadAjaxManager1_AjaxRequest(object sender, Telerik.Web.UI.AjaxRequestEventArgs e)
    {
        // The argument has four "|" separated parts; the third is shown as the caption and the
        // fourth is stored as the value, and any other part count is ignored.
        string[] arArgs = e.Argument.Split('|');
        if (arArgs.Length == 4)
        {
            ExceptListBox.Items.Add(new System.Web.UI.WebControls.ListItem(arArgs[2], arArgs[3]));
        }
    }

    #region 제외 IP 목록 처리 -Start
    private void AddIpToList(string exceptIps)
    {
        string[] arIp = exceptIps.Split(';');
        foreach (string strIp in arIp)
        {
            // Empty pieces, such as the one after the trailing ";", are skipped.
            if (strIp != "")
            {
                switch (strIp[0])
                {
                    case 'a':
                        ExceptListBox.Items.Add(new System.Web.UI.WebControls.ListItem(strIp.Substring(1), strIp));
                        break;
                    case 'b':
                        {
                            string[] parts = strIp.Substring(1).Split(',');
                            string caption = String.Format("{0}({1})", parts[0], parts[1]);
                            ExceptListBox.Items.Add(new System.Web.UI.WebControls.ListItem(caption, strIp));
                        }
                        break;
                    case 'c':
                        {
                            string[] parts = strIp.Substring(1).Split(',');
                            string caption = String.Format("{0}~{1}", parts[0], parts[1]);
                            ExceptListBox.Items.Add(new System.Web.UI.WebControls.ListItem(caption, strIp));
                        }
                        break;
                }
            }
        }
    }

    private string GetIPsFromList()
    {
        string strValue = "";
        foreach (System.Web.UI.WebControls.ListItem li in ExceptListBox.Items)
            strValue += (li.Value + ";");
        return strValue;
    }
    #endregion -End
}
