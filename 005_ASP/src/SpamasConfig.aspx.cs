/*
 * Shows and saves five global SpamAssassin settings: on, required score, maximum message size in
 * KB, maximum processing time in seconds, and reverse DNS. The form is filled from the global
 * config store on the first request only. Apply writes all five back as strings, then flags the
 * service manager, sets the MTA request flag, sends a change notice, logs the action and queues a
 * client script.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI;
using TORVINIA.MailCarrier.StgBase;

public partial class Spamout_SpamasConfig : System.Web.UI.Page
{
    #region ÀÎÅÍ³Ï È­¸é ÇÊ¼ö ¿Í Ãß°¡ ÄÚµå (Svr)

    #region Language

    // Çì´õÃ¢ ´Ù±¹¾î Ä¿½ºÅÒ Ãß°¡ 2007.8.9
    protected override void InitializeCulture()
    {
        #region Çì´õÃ¢ ´Ù±¹¾î Ä¿½ºÅÒ

        // WebUser.CurrentUser.UiLanguage : main.aspx¿¡¼­ CurrentUser ÃÊ±âÈ­½É¿¡ ÇÔ²² ÀúÀåµÊ (WebProc.GetAccessAdminData ÂüÁ¶)
        String language = WebUser.CurrentUser.UiLanguage;

        // The culture is taken from the signed-in user before the base call, so culture-sensitive
        // output on this page follows that user's language.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(language);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(language);

        #endregion

        base.InitializeCulture();
    }

    #endregion Language

    #endregion ÀÎÅÍ³Ï È­¸é ÇÊ¼ö ¿Í Ãß°¡ ÄÚµå

    #region Event handler

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.IsPostBack)
        {
            // The click handler repeats this group check, so a disabled button is not the only
            // barrier.
            if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
                this.ApplyButton.Enabled = false;

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();

                string val;
                // A checkbox is ticked only when the stored text is exactly "true".
                Mcsp.McGlobalConfigGetValue(conn, "SpamAssassinApply", out val);
                SpamAsCheckBox.Checked = (val == "true");

                Mcsp.McGlobalConfigGetValue(conn, "SpamAssassinRequiredScore", out val);
                // Text settings are shown exactly as stored, with no parsing or formatting.
                ScoreTextBox.Text = val;

                Mcsp.McGlobalConfigGetValue(conn, "SpamAssassinMaxEmlSizeKB", out val);
                LimitTextBox.Text = val;

                Mcsp.McGlobalConfigGetValue(conn, "SpamAssassinMaxProcTimeSec", out val);
                WaitTextBox.Text = val;

                Mcsp.McGlobalConfigGetValue(conn, "SpamAssassinRdns", out val);
                RdnsCheckBox.Checked = (val == "true");
            }
            finally
            {
                conn.Close();
            }
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Requests from anyone but a system administrator return before any connection is opened.
        if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
            return;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            conn.Open();

            // Booleans are written as lowercase "true"/"false", the exact form Page_Load tests
            // for.
            Mcsp.McGlobalConfigUpdate(conn, "SpamAssassinApply", SpamAsCheckBox.Checked ? "true" : "false");
            // Text boxes are stored as entered; this handler does not parse them.
            Mcsp.McGlobalConfigUpdate(conn, "SpamAssassinRequiredScore", ScoreTextBox.Text);
            Mcsp.McGlobalConfigUpdate(conn, "SpamAssassinMaxEmlSizeKB", LimitTextBox.Text);
            Mcsp.McGlobalConfigUpdate(conn, "SpamAssassinMaxProcTimeSec", WaitTextBox.Text);
            Mcsp.McGlobalConfigUpdate(conn, "SpamAssassinRdns", RdnsCheckBox.Checked ? "true" : "false");

            // Set after the settings so the service manager sees the new values when it acts on
            // the notice.
            Mcsp.McGlobalConfigUpdate(conn, "ServiceManagerNotify", "true"); // Restart ApplyÀÌ ÇÊ¿äÇÏ´Ù.

            // set to MTA ReqFlag (MTA°¡ SPAM ToolÀ» Æ÷ÇÔÇÏ°í ÀÖÀ¸¹Ç·Î... 2005.04.26)
            Mcsp.McSmtprSetReqFlag(conn);

            // add for notify
            OptionNotifier.NotifySmtprOptionChange();
            // add for notify

            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
                (int)AdminLogType.AdminModified, string.Format("SpamAssassin 설정 수정: Apply({0}) Score({1}) MaxSize({2})", SpamAsCheckBox.Checked.ToString().ToLower(), ScoreTextBox.Text, LimitTextBox.Text));

            // Same client callback as the other configuration pages, run after the settings are
            // saved.
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);
        }
        finally
        {
            conn.Close();
        }
    }

    #endregion Event handler
}
