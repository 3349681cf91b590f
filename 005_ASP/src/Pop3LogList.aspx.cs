/*
 * Lists POP3 session log records in a paged Telerik grid, filtered by date range, client IP
 * prefix, user substring and error code. Page_Load loads the localized error texts and sets
 * default filters on the first request only. Each grid bind rebuilds a SQL WHERE fragment from the
 * controls, passes it with the page index and size to Mcsp.McPop3LogSelectPage, and binds the
 * returned page.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Globalization;
using Telerik.Web.UI;
using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_Pop3LogList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Static, so every request of this page shares it; GetErrorCode indexes it by error code, so
    /// codes outside 0–6 throw.
    /// </summary>
    private static string[] _errorMsg = new string[7];

    /// <summary>
    /// Runs before controls load, so the chosen language governs resource lookups and formatting
    /// for the whole request.
    /// </summary>
    protected override void InitializeCulture()
    {
        string language = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(language);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _errorMsg[0] = this.GetLocalResourceObject("EM1").ToString();
        _errorMsg[1] = this.GetLocalResourceObject("EM2").ToString();
        _errorMsg[2] = this.GetLocalResourceObject("EM3").ToString();
        _errorMsg[3] = this.GetLocalResourceObject("EM4").ToString();
        _errorMsg[4] = this.GetLocalResourceObject("EM5").ToString();
        _errorMsg[5] = this.GetLocalResourceObject("EM6").ToString();
        _errorMsg[6] = "";

        if (!IsPostBack)
        {
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
            EndDatePicker.SelectedDate = DateTime.Today;
            PageTextBox.Text = AppSetting.GridDefaultPageSize.ToString();
        }
    }

    protected void LogGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection ConnCarrier = new SqlConnection(GlobalConfig.ConnString);

        //TbPop3Log에서 레코드 뽑아 옴
        DateTime bDate = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime eDate = EndDatePicker.SelectedDate ?? DateTime.Now;
        // The upper bound is the day after the end date, so the whole end day is included;
        // invariant culture keeps the digits independent of the user's culture.
        string subquery = string.Format(CultureInfo.InvariantCulture, "sl_btime >= '{0:yyyyMMdd}' AND sl_etime < '{1:yyyyMMdd}' ", bDate, eDate.AddDays(1));

        // Client IP matches as a prefix and user as a substring; doubled single quotes stay inside
        // the SQL literal.
        if (ClientipTextBox.Text != "")
            subquery = subquery + string.Format("AND sl_clientip LIKE '{0}%' ", ClientipTextBox.Text.Replace("'", "''"));
        if (UserTextBox.Text != "")
            subquery = subquery + string.Format("AND sl_user LIKE '%{0}%' ", UserTextBox.Text.Replace("'", "''"));

        // Maps list values to sl_errcode 0–5; any other value adds no error-code condition.
        switch (ErrCodeList.SelectedValue)
        {
            case "ok":
                subquery = subquery + "AND sl_errcode=0";
                break;
            case "authenticationfail":
                subquery = subquery + "AND sl_errcode=1";
                break;
            case "servicestop":
                subquery = subquery + "AND sl_errcode=2";
                break;
            case "mboxLock":
                subquery = subquery + "AND sl_errcode=3";
                break;
            case "rtds":
                subquery = subquery + "AND sl_errcode=4";
                break;
            case "overseas":
                subquery = subquery + "AND sl_errcode=5";
                break;
        }

        // The leading space is needed because the case branches end without one; together with the
        // rtds choice this returns no rows.
        if (ExceptRtdsCheckBox.Checked)
            subquery = subquery + " AND sl_errcode<>4";

        int currPage = LogGrid.CurrentPageIndex;
        LogGrid.PageSize = WebParam.GetIntValue(PageTextBox.Text, 3);
        DataSet qryResultSet =
            Mcsp.McPop3LogSelectPage(ConnCarrier, currPage, LogGrid.MasterTableView.PageSize, subquery);

        // Table 0 holds the total row count for the pager, and table 1 holds only the requested
        // page.
        LogGrid.MasterTableView.VirtualItemCount = (int)qryResultSet.Tables[0].Rows[0][0];
        LogGrid.DataSource = qryResultSet.Tables[1];
        Session["pop3log_subquery"] = subquery;
    }

    protected string GetErrorCode(int errCode)
    {
        return _errorMsg[errCode];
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
        // Returns to the first page before Rebind raises NeedDataSource with the new filter.
        LogGrid.CurrentPageIndex = 0;
        LogGrid.Rebind();
    }
}
