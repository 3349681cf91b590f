/*
 * A paged browser for IMAP session logs. Date pickers, a client IP, a user and an error-code
 * choice are turned into a SQL WHERE fragment. LogGrid_NeedDataSource passes that fragment with
 * the page index and page size to McImapLogSelectPage. The result's first table holds the total
 * row count for virtual paging and the second holds the rows for the current page. Helper methods
 * format the error text, session length and log link for each grid row, and Apply restarts from
 * page one.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;
using static TORVINIA.MailCarrier.StgBase.Mcsp;
using Telerik.Web.UI;
using System.Threading;
using System.Globalization;

public partial class MailServer_ImapLogList : System.Web.UI.Page
{
    /// <summary>
    /// Static, so it is shared by every request. Each Page_Load refills it from local resources in
    /// the current UI culture. Index 5 is an empty string.
    /// </summary>
    private static string[] _errorMsg = new string[6];

    protected System.Web.Profile.DefaultProfile Profile { get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; } }
    protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)this.Context.ApplicationInstance; } }

    protected override void InitializeCulture()
    {
        // UI Language 을 읽어서 쓰래드에 반영한다.
        string currentUiLang = WebUser.CurrentUser.UiLanguage;
        // A specific culture is used for formatting. The date text in the query filter does not
        // depend on it.
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(currentUiLang);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(currentUiLang);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _errorMsg[0] = GetLocalResourceObject("EM1").ToString();
        _errorMsg[1] = GetLocalResourceObject("EM2").ToString();
        _errorMsg[2] = GetLocalResourceObject("EM3").ToString();
        _errorMsg[3] = GetLocalResourceObject("EM4").ToString();
        _errorMsg[4] = GetLocalResourceObject("EM5").ToString();
        _errorMsg[5] = "";

        if (!IsPostBack)
        {
            // The first view shows the last seven days up to and including today.
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
            EndDatePicker.SelectedDate = DateTime.Today;

            PageTextBox.Text = AppSetting.GridDefaultPageSize.ToString();
        }
    }

    protected void LogGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);

        // search string 작성
        DateTime beginDate = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime endDate = EndDatePicker.SelectedDate ?? DateTime.Now;
        // The end day is moved forward one day and compared with <, so picking the same day in
        // both pickers covers that whole day. Dates are written as invariant yyyyMMdd strings.
        string subQuery = string.Format(CultureInfo.InvariantCulture, "sl_btime >= '{0:yyyyMMdd}' AND sl_etime < '{1:yyyyMMdd}' ",
            beginDate, endDate.AddDays(1));

        // A prefix match on client IP. Single quotes are doubled so they stay inside the SQL
        // string literal.
        if (ClientipTextBox.Text != "")
            subQuery += string.Format("AND sl_clientip LIKE '{0}%' ", ClientipTextBox.Text.Replace("'", "''"));
        // A substring match anywhere in the user name.
        if (UserTextBox.Text != "")
            subQuery += string.Format("AND sl_user LIKE '%{0}%' ", UserTextBox.Text.Replace("'", "''"));

        // Any other selected value adds no error-code filter. The fragments without a trailing
        // space are still valid, because the only later append starts with a space.
        switch (ErrCodeList.SelectedValue)
        {
            case "ok": subQuery += string.Format("AND sl_errcode=0 "); break;
            case "authenticationfail": subQuery += string.Format("AND sl_errcode=1 "); break;
            case "servicestop": subQuery += string.Format("AND sl_errcode=2"); break;
            case "rtds": subQuery += string.Format("AND sl_errcode=3"); break;
            case "overseas": subQuery += string.Format("AND sl_errcode=4"); break;
        }

        // If combined with the "rtds" choice, the query asks for errcode=3 and errcode<>3 at the
        // same time, so it returns no rows.
        if (ExceptRtdsCheckBox.Checked)
            subQuery += " AND sl_errcode<>3"; // 메일체크전용 로그 제외

        int page = LogGrid.CurrentPageIndex;
        // The page size is read from PageTextBox on every bind, so an edited value takes effect on
        // the next rebind.
        LogGrid.PageSize = WebParam.GetIntValue(PageTextBox.Text, 3);

        DataSet set = Mcsp.McImapLogSelectPage(connection, page, LogGrid.MasterTableView.PageSize, subQuery);
        // Table 0's first cell is the total number of matching rows, which lets the grid show page
        // links without loading every row.
        LogGrid.MasterTableView.VirtualItemCount = (int)set.Tables[0].Rows[0][0];
        LogGrid.DataSource = set.Tables[1];

        Session["imaplog_subquery"] = subQuery;
    }

    protected string GetErrorCode(int errCode)
    {
        // Codes outside 0–5 throw IndexOutOfRangeException.
        return _errorMsg[errCode];
    }

    protected string GetSessionTime(DateTime beginDate, DateTime endDate)
    {
        TimeSpan sessionTime = endDate.Subtract(beginDate);
        // The "s" format prints the sortable start time. A session from 10:00:00 to 10:01:30.9
        // prints the start and "(90sec)", because the int cast drops the fraction.
        return string.Format("{0:s} ({1}sec)", beginDate, (int)sessionTime.TotalSeconds);
    }

    protected string GetLogViewLink(Guid sessionId, DateTime logDay)
    {
        // The client function ShowLogWindow receives the session Guid and the log day as yyyyMMdd.
        return string.Format(
             "<a href=\"#\" onclick='ShowLogWindow(\"{0}\",\"{1:yyyyMMdd}\")'><img src='../Images/MailServer/LogView.gif' /></a>",
              sessionId, logDay);
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Resets to the first page so a narrower filter does not leave the grid on a page past the
        // end of the new results.
        LogGrid.CurrentPageIndex = 0;
        LogGrid.Rebind();
    }
}
