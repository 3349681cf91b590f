/*
 * Lists received-SMTP log records in a paged Telerik grid, filtered by date range, client IP
 * prefix, sender and recipient substrings, and spam type. Each bind turns the controls into a SQL
 * WHERE fragment, sends it with the page index and size to Mcsp.McSmtprLogSelectPage, and binds
 * the returned page. The filter is also kept in session. Row helpers turn spam type codes, times
 * and session ids into display text.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Globalization;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_SmtprLogList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Indexed directly by spam type code, so codes 0 through 17 resolve and any other code throws
    /// in GetSpamType.
    /// </summary>
    private static readonly string[] _spamType = {
        "", "DNS A", "DNS MX", "SPF", "RBL", "SPAMAS", "CONTENT", "VIRUS", 
        "CHARSET", "FINCONSIST", "USRBLACK", "FRONT", "ATTACH", "", "", "", "", ""
    };

    protected override void InitializeCulture()
    {
        string language = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(language);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
            EndDatePicker.SelectedDate = DateTime.Today;
            PageTextBox.Text = AppSetting.GridDefaultPageSize.ToString();

            // FindByValue returns null when no item has value 5, so the list markup must contain
            // one.
            if (GlobalConfig.SchemaVersion >= 716)
            {
                ListItem item = SpamTypeList.Items.FindByValue("5");
                item.Text = "SpamAssassin";
            }
        }
    }

    protected void LogGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection ConnCarrier = new SqlConnection(GlobalConfig.ConnString);

        //TbSmtprLog에서 레코드 뽑아 옴
        DateTime bDate = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime eDate = EndDatePicker.SelectedDate ?? DateTime.Now;
        // Using the end date plus one day as an exclusive bound includes the whole end day.
        string subquery = string.Format(CultureInfo.InvariantCulture, "sl_btime >= '{0:yyyyMMdd}' AND sl_etime < '{1:yyyyMMdd}' ", bDate, eDate.AddDays(1));

        // Inputs are trimmed so surrounding spaces stay out of the LIKE pattern; the IP matches as
        // a prefix and the addresses as substrings.
        string clientIp = ClientipTextBox.Text.Trim();
        if (clientIp != "")
            subquery = subquery + string.Format("AND sl_clientip LIKE '{0}%' ", McspUtil.GetKeyword4Like(clientIp));
        string fromAddr = FromaddTextBox.Text.Trim();
        if (fromAddr != "")
            subquery = subquery + string.Format("AND sl_fromaddr LIKE '%{0}%' ", McspUtil.GetKeyword4Like(fromAddr));
        string toAddr = ToAddrTextBox.Text.Trim();
        if (toAddr != "")
            subquery = subquery + string.Format("AND sl_toaddr LIKE '%{0}%' ", McspUtil.GetKeyword4Like(toAddr));
        // The list value is inserted unquoted, so every option other than "all" must be numeric.
        if (SpamTypeList.SelectedValue != "all")
            subquery = subquery + "AND sl_spamtype=" + SpamTypeList.SelectedValue;
        // The leading space separates this condition from the spam-type clause, which ends without
        // one.
        if (ExceptRtdsCheckBox.Checked)
            subquery = subquery + " AND sl_spamtype<>13";

        int currPage = LogGrid.CurrentPageIndex;
        LogGrid.PageSize = WebParam.GetIntValue(PageTextBox.Text, 3);
        DataSet qryResultSet =
            Mcsp.McSmtprLogSelectPage(ConnCarrier, currPage, LogGrid.MasterTableView.PageSize, subquery);

        // Table 0 carries the total count for the pager, and table 1 carries the current page.
        LogGrid.MasterTableView.VirtualItemCount = (int)qryResultSet.Tables[0].Rows[0][0];
        LogGrid.DataSource = qryResultSet.Tables[1];
        Session["smtprlog_subquery"] = subquery;
    }

    protected string GetSpamType(int spamType)
    {
        return _spamType[spamType];
    }

    protected string GetSessionTime(DateTime beginDate, DateTime endDate)
    {
        TimeSpan procTimeSpan = endDate.Subtract(beginDate);
        return string.Format("{0:s} ({1}sec)", beginDate, procTimeSpan.Seconds);
    }

    protected string GetLogViewLink(Guid sessionId, DateTime logDay)
    {
        return string.Format("<a href=\"#\" onclick='ShowLogWindow(\"{0}\",\"{1:yyyyMMdd}\")'>" +
            "<img src='../Images/MailServer/LogView.gif' /></a>", sessionId, logDay);
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        LogGrid.CurrentPageIndex = 0;
        LogGrid.Rebind();
    }
}
