/*
 * Searches the log read by McSmtpsLogSelectPage by date range, sender, recipient and error type,
 * and shows the matches in a grid with server-side paging. On each data request the filter
 * controls are turned into a WHERE fragment. McSmtpsLogSelectPage is then asked for one page plus
 * the total count, and the fragment is stored in session for the log view window. Apply resets to
 * the first page and rebinds.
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
using System.Globalization;
using System.Web.Profile;
using ASP;
using System.Threading;
using TORVINIA.MailCarrier.StgBase;
using Telerik.Web.UI;

public partial class MailServer_SmtpsLogList : System.Web.UI.Page
{
    #region HelperProperties
    protected new DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected new global_asax ApplicationInstance
    {
        get { return (global_asax)Context.ApplicationInstance; }
    }

    protected override void InitializeCulture()
    {
        string uiCulture = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(uiCulture);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(uiCulture);

        base.InitializeCulture();
    }
    #endregion

    #region Page_Load
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // The first load shows the last seven days, today included.
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
            EndDatePicker.SelectedDate = DateTime.Today;

            PageTextBox.Text = AppSetting.GridDefaultPageSize.ToString();
        }
    }
    #endregion

    #region  Grid Event Handler
    protected void LogGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        // An empty date picker falls back to the current moment.
        DateTime begin = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime end = EndDatePicker.SelectedDate ?? DateTime.Now;
        // The end bound is the day after the end date and is exclusive, so the whole end day is
        // included: begin and end both on day D give D <= sl_time < D+1. Invariant culture keeps
        // the yyyyMMdd text in the Gregorian calendar whatever the UI culture.
        string subquery = string.Format(CultureInfo.InvariantCulture, @"sl_time >= '{0:yyyyMMdd}' AND sl_time < '{1:yyyyMMdd}' ", begin, end.AddDays(1));

        if (FromTextBox.Text != "")
            subquery += string.Format("AND sl_from LIKE '%{0}%' ", FromTextBox.Text.Replace("'", "''"));

        if (ToTextBox.Text != "")
            subquery += string.Format("AND sl_to LIKE '%{0}%' ", ToTextBox.Text.Replace("'", "''"));

        switch (ErrTypeList.SelectedValue)
        {
            // The codes match GetErrorType: 0 is OK, 1 DNS, 2 TCP and 3 SMTP; any other list value
            // adds no error filter.
            case "ok": subquery += "AND sl_errtype=0 "; break;
            case "dns": subquery += "AND sl_errtype=1 "; break;
            case "tcp": subquery += "AND sl_errtype=2"; break;
            case "smtp": subquery += "AND sl_errtype=3"; break;
        }

        // Main
        int page = LogGrid.CurrentPageIndex;
        // The page size is taken from the text box through WebParam.GetIntValue, which is called
        // with 3.
        LogGrid.PageSize = WebParam.GetIntValue(PageTextBox.Text, 3);

        DataSet ds = Mcsp.McSmtpsLogSelectPage(conn, page, LogGrid.MasterTableView.PageSize, subquery);
        // Table 0 holds the total match count in its first cell, which feeds VirtualItemCount for
        // custom paging; table 1 holds only the rows of the current page.
        LogGrid.MasterTableView.VirtualItemCount = (int)ds.Tables[0].Rows[0][0];
        LogGrid.DataSource = ds.Tables[1];

        // for LogViewWindow
        Session["smtpslog_subquery"] = subquery;
    }
    #endregion

    #region GetLogViewLink
    protected string GetLogViewLink(Guid sessionId, DateTime logDay)
    {
        // The session id and the log day, formatted as yyyyMMdd, are passed to the client-side
        // ShowLogWindow function.
        return string.Format("<a href=\"#\" onclick='ShowLogWindow(\"{0}\",\"{1:yyyyMMdd}\")'><img src='../Images/MailServer/LogView.gif' /></a>",
            sessionId,logDay);
    }
    #endregion

    #region GetErrorType
    protected string GetErrorType(int errType)
    {
        switch (errType)
        {
            case 1: return "DNS";
            case 2: return "TCP";
            case 3: return "SMTP";
            default: return "OK";
        }
    }
    #endregion

    #region ApplyButton_Click
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // The page index is reset first so that a new filter does not open on a page past its last
        // result.
        LogGrid.CurrentPageIndex = 0;
        LogGrid.Rebind();
    }
    #endregion
}
