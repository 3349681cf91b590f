/*
 * Shows and saves the spam engine's global limits and reports its learning corpus. On the first
 * request it loads the spam and ham limits, the keep-days value and the engine and corpus
 * versions, then counts the corpus. Apply saves the spam limit and keep days. Rebuild clears the
 * corpus for a fixed user id and marks messages as unlearned, and Refresh only recounts. Tabs 1
 * and 2 appear only when the server name contains a particular host text. The Profile and
 * ApplicationInstance properties cast the context objects to the page's own types.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Telerik.Web.UI;
using TORVINIA.MailCarrier.StgBase;

public partial class Spamout_SpamoutConfig : System.Web.UI.Page
{
    #region ÀÎÅÍ³Ï È­¸é ÇÊ¼ö ¿Í Ãß°¡ ÄÚµå (Svr)

    #region Language

    // Çì´õÃ¢ ´Ù±¹¾î Ä¿½ºÅÒ Ãß°¡ 2007.8.9
    protected override void InitializeCulture()
    {
        #region Çì´õÃ¢ ´Ù±¹¾î Ä¿½ºÅÒ

        // WebUser.CurrentUser.UiLanguage : main.aspx¿¡¼­ CurrentUser ÃÊ±âÈ­½É¿¡ ÇÔ²² ÀúÀåµÊ (WebProc.GetAccessAdminData ÂüÁ¶)
        String language = WebUser.CurrentUser.UiLanguage;

        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(language);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(language);

        #endregion

        base.InitializeCulture();
    }

    #endregion Language

    #endregion ÀÎÅÍ³Ï È­¸é ÇÊ¼ö ¿Í Ãß°¡ ÄÚµå

    #region Page Property

    // PageÀÇ profile°è¿­ º¯¼öÀÇ namespaceÂ÷ÀÌ¿¡ µû¸¥ ¿À·ù caheing 2005.08.01
    protected System.Web.Profile.DefaultProfile Profile
    {
        // A direct cast, so it throws InvalidCastException if the context profile is of another
        // type.
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    // added : application instance property (PageÀÇ HttpContext.Application MemberÀÇ namespaceÂ÷ÀÌ¿¡ µû¸¥ ¿À·ù caheing 2005.08.01)
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    #endregion Page Property

    #region Event handler

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.IsPostBack)
        {
            // 2005.12.11 °ü¸®ÀÚ ±×·ìÀÌ MailSoftwareConfig ÀÎ °æ¿ì¿¡¸¸ ¼öÁ¤ Çã¿ë
            if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
                this.ApplyButton.Enabled = false;

            string strServerName = this.Request.ServerVariables["SERVER_NAME"];
            // A case-sensitive substring test on the request's server name; any name without that
            // text hides tabs 1 and 2.
            if (strServerName.IndexOf("jallatia.com") == -1)
            {
                RadTabStrip1.Tabs[1].Visible = false;
                RadTabStrip1.Tabs[2].Visible = false;
            }

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            DataSet dataSet = Mcsp.McGlobalSelectAll(conn);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                DataRow globalRow = dataSet.Tables[0].Rows[0];
                // The columns must hold doubles for these casts, and values show with two
                // decimals, so 0.9 becomes "0.90".
                this.SpamLimitTextBox.Text = string.Format("{0:0.00}", (double)globalRow["SpamLimit"]);
                this.HamLimitTextBox.Text = string.Format("{0:0.00}", (double)globalRow["HamLimit"]);
                this.KeepDayTextBox.Text = ((int)globalRow["KeepSoMailDay"]).ToString();
            }

            try
            {
                conn.Open();

                string strEngineVersion;
                Mcsp.McGlobalConfigGetValue(conn, "SpamoutEngineVersion", out strEngineVersion);
                EngineVersionLabel.Text = strEngineVersion;

                string strCorpusVersion;
                Mcsp.McGlobalConfigGetValue(conn, "SpamoutCorpusVersion", out strCorpusVersion);
                CorpusVersionLabel.Text = strCorpusVersion;
            }
            finally
            {
                conn.Close();
            }

            // Opens its own connection, so it runs after the one above has been closed.
            LoadCorpusInfo();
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
            // Parsed with the thread culture set in InitializeCulture, so the decimal separator
            // follows the user's language; text that is not a number throws.
            double limitSpam = double.Parse(this.SpamLimitTextBox.Text);
            // The ham argument is always 15, whatever the ham box shows.
            double fixedHam = 15; // fixed...1´Ü°è±îÁö - not used
            int saveDay = int.Parse(KeepDayTextBox.Text);

            Mcsp.McGlobalSpamoutUpdate(conn, saveDay, fixedHam, limitSpam, false);
        }
        finally
        {
            conn.Close();
        }
    }

    protected void RebuildCorpusButton_Click(object sender, EventArgs e)
    {
        if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
            return;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            // The same fixed user id LoadCorpusInfo reads, so the counts shown afterwards describe
            // the corpus just cleared.
            Guid userId = new Guid("8484AECE-E369-4753-84BD-7ED8F4B18EED");
            Mcsp.McSpamoutCorpusDelete(conn, null, userId);
            // Runs after the corpus delete, so messages are marked for learning again only once
            // the old word data is gone.
            Mcsp.McSpamoutMsgUpdateUnlearn(conn, null);
        }
        finally
        {
            conn.Close();
        }

        // Recounts after the connection is closed, so the labels show the emptied corpus.
        LoadCorpusInfo();
    }

    protected void RefreshCorpusButton_Click(object sender, EventArgs e)
    {
        LoadCorpusInfo();
    }
    #endregion Event handler

    #region Service toolº° Á¢±Ù ÇÔ¼ö

    /// <summary>
    /// Reads ham and spam totals from one row found under a fixed word, then the total word count,
    /// and fills the statistic labels; with no rows every label is set to zero.
    /// </summary>
    protected void LoadCorpusInfo()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        Guid userId = new Guid("8484AECE-E369-4753-84BD-7ED8F4B18EED");
        DataSet dataSet = Mcsp.McSpamoutCorpusSelectWord(conn, userId, "--------hnjhsbfhfhsbfhv_hamspam----");

        if (dataSet.Tables[0].Rows.Count > 0)
        {
            DataRow dataRow = dataSet.Tables[0].Rows[0];

            int hamCount = (int)dataRow["so_ham"];
            int spamCount = (int)dataRow["so_spam"];

            // The total is the sum of the two, e.g. 300 ham and 200 spam give 500.
            TotalCountLabel.Text = string.Format("{0}", hamCount + spamCount);
            SpamCountLabel.Text = spamCount.ToString();
            HamCountLabel.Text = hamCount.ToString();

            // The rate is ham divided by spam, so 300/200 = 1.5 shows as about 150 %; with no spam
            // the label keeps its earlier text, which avoids dividing by zero.
            if (spamCount > 0)
                HamCountRateLabel.Text = string.Format("{0:p}", (double)hamCount / (double)spamCount);
        }
        else
        {
            TotalCountLabel.Text = "0";
            SpamCountLabel.Text = "0";
            HamCountLabel.Text = "0";
            HamCountRateLabel.Text = "0.00%";
        }

        dataSet = Mcsp.McSpamoutCorpusGetWordCount(conn, userId);

        if (dataSet.Tables[0].Rows.Count > 0)
        {
            DataRow row = dataSet.Tables[0].Rows[0];

            // N0 adds group separators with no decimals, e.g. 12345 shows as "12,345" in en-US.
            WordCountLabel.Text = string.Format("{0:N0}", (int)row["wordcount"]);
        }
        else
        {
            WordCountLabel.Text = "0";
        }
    }

    #endregion Service toolº° Á¢±Ù ÇÔ¼ö
}
