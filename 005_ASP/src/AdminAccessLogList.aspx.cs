/*
 * Shows a paged, filtered list of admin access-log entries in the user's UI culture. On the first
 * load it sets the date range to the last 30 days and the default page size, and builds a table of
 * operation labels that it keeps in view state. Each grid bind turns the filter controls into a
 * WHERE clause. It fetches one page plus the total row count, and the count drives the grid's
 * virtual paging. The Apply button resets the grid to page 0 and rebinds it, and GetOperationInfo
 * turns each row's operation code into its label.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Telerik.Web.UI;

using TORVINIA.MailCarrier.StgBase;
using Mcsp = TORVINIA.MailCarrier.StgBase.Mcsp;

public partial class SysAdmin_AdminAccessLogList : System.Web.UI.Page
{
    /// <summary>
    /// Operation labels indexed by the numeric operation code; set on the first load and read back
    /// from view state on postbacks, so GetOperationInfo has data during grid binding on either
    /// kind of request.
    /// </summary>
    string[] _logMsg;

    /// <summary>
    /// Runs before controls load: CreateSpecificCulture sets formatting, and CurrentUICulture
    /// decides which language GetLocalResourceObject returns.
    /// </summary>
    protected override void InitializeCulture()
    {
        string langCulture = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(langCulture);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(langCulture);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (! IsPostBack)
        {
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-30);    // 최근 30일
            EndDatePicker.SelectedDate = DateTime.Today;    // 최근 30일
            PageTextBox.Text = AppSetting.GridDefaultPageSize.ToString();

            // Ten slots hold codes 0 through 9; only 1, 2, 3 and 9 get resource labels, and the
            // other codes show as empty text.
            _logMsg = new string[10];
            _logMsg[0] = "";
            _logMsg[1] = (string)GetLocalResourceObject("LT1");
            _logMsg[2] = (string)GetLocalResourceObject("LT2");
            _logMsg[3] = (string)GetLocalResourceObject("LT3");
            _logMsg[4] = "";
            _logMsg[5] = "";
            _logMsg[6] = "";
            _logMsg[7] = "";
            _logMsg[8] = "";
            _logMsg[9] = (string)GetLocalResourceObject("LT4");

            // Stored so that paging and Apply postbacks can restore the labels without reading
            // resources again.
            ViewState["_logMsg"] = _logMsg;
        }
        else
            _logMsg = (string[])ViewState["_logMsg"];
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Returns to the first page because the new filter may produce fewer pages than the
        // current index.
        LogGrid.CurrentPageIndex = 0;
        LogGrid.Rebind();
    }

    protected void LogGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e) 
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // An unset picker falls back to the current moment, which the yyyyMMdd format below
        // reduces to today's date.
        DateTime beginTime = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime endTime = EndDatePicker.SelectedDate ?? DateTime.Now;

        // The end bound is exclusive at the next day, so end date D gives al_time < D+1 and the
        // whole end day is included. The date text uses the culture-independent yyyyMMdd form.
        string where = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                      "al_time >= '{0:yyyyMMdd}' AND al_time < '{1:yyyyMMdd}' ",
                                      beginTime, endTime.AddDays(1));

        // Both text filters are trimmed and have single quotes doubled so the value stays inside
        // its SQL string literal; the emptiness check uses the untrimmed text.
        if (ClientipTextBox.Text != "")
            where += string.Format("AND al_ip = '{0}' ", ClientipTextBox.Text.Trim().Replace("'", "''"));

        if (AccountTextBox.Text != "")
            where += string.Format("AND al_loginaddr = '{0}' ", AccountTextBox.Text.Trim().Replace("'", "''"));

        // A selected value of "0" means no operation filter; otherwise the value is parsed as an
        // int with 0 as the fallback.
        if (OperationList.SelectedValue != "0")
            where += string.Format("AND al_operation = {0} ", WebParam.GetIntValue(OperationList.SelectedValue, 0));

        int page = LogGrid.CurrentPageIndex;
        // The page size comes from the text box, with 1 passed as the fallback when the text is
        // not a number.
        LogGrid.PageSize = WebParam.GetIntValue(PageTextBox.Text, 1);

        // Table 0, row 0, column 0 holds the total matching count used for virtual paging; table 1
        // holds only the rows of the requested page.
        DataSet ds = Mcsp.McAdminAccessLogSelectPage(conn, page, LogGrid.MasterTableView.PageSize, where);
        LogGrid.MasterTableView.VirtualItemCount = (int)ds.Tables[0].Rows[0][0];
        LogGrid.DataSource = ds.Tables[1];
    }

    /// <summary>
    /// Returns the label for an operation code; valid for codes 0 through 9, the size of _logMsg.
    /// </summary>
    protected string GetOperationInfo(int operation)
    {
        return _logMsg[operation];
    }
}
