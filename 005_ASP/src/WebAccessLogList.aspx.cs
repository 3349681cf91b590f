/*
 * Pages through web access log entries filtered by date range, domain, client IP prefix, login
 * address fragment and operation type. On the first GET it sets a seven-day range ending today,
 * the default page size, and a domain list built from every domain. Every request reloads the
 * localized operation labels into _logMsg before the grid binds. NeedDataSource builds a filter
 * string and fetches one page from Mcsp.McWebAccessLogSelectPage, which returns the total count in
 * its first table and the rows in its second. GetLoginInfo turns each row's operation code into
 * its label.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TORVINIA.MailCarrier.StgBase;
using Telerik.Web.UI;

public partial class MailServer_WebAccessLogList : System.Web.UI.Page
{
    /// <summary>
    /// The index is the operation code: 1 to 9 map to resources LI01 to LI09, and 0 and 10 are
    /// blank; any code outside 0 to 10 makes GetLoginInfo throw IndexOutOfRangeException.
    /// </summary>
    string[] _logMsg = new string[11];

    /// <summary>
    /// UI 언어에 따라 동적으로 culture 설정
    /// </summary>
    protected override void InitializeCulture()
    {
        string language;

        language = WebUser.CurrentUser.UiLanguage;

        System.Threading.Thread.CurrentThread.CurrentCulture =
            System.Globalization.CultureInfo.CreateSpecificCulture(language);

        System.Threading.Thread.CurrentThread.CurrentUICulture =
            new System.Globalization.CultureInfo(language);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // The labels are filled on every request, postbacks included, because the field does not
        // survive between requests and GetLoginInfo reads it during binding.
        _logMsg[0] = "";
        _logMsg[1] = GetLocalResourceObject("LI01").ToString();
        _logMsg[2] = GetLocalResourceObject("LI02").ToString();
        _logMsg[3] = GetLocalResourceObject("LI03").ToString();
        _logMsg[4] = GetLocalResourceObject("LI04").ToString();
        _logMsg[5] = GetLocalResourceObject("LI05").ToString();
        _logMsg[6] = GetLocalResourceObject("LI06").ToString();
        _logMsg[7] = GetLocalResourceObject("LI07").ToString();
        _logMsg[8] = GetLocalResourceObject("LI08").ToString();
        _logMsg[9] = GetLocalResourceObject("LI09").ToString();
        _logMsg[10] = "";

        if (!this.IsPostBack)
        {
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
            EndDatePicker.SelectedDate = DateTime.Today;
            PageTextBox.Text = AppSetting.GridDefaultPageSize.ToString();

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            System.Data.DataSet ds = Mcsp.McDomainSelectAll(conn);
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                string domainName = (string)dr["dm_name"];
                string domainId = dr["dm_id"].ToString();
                // Each domain's name is shown as the item text and its dm_id becomes the value
                // that the wl_domain filter compares.
                DomainList.Items.Add(new ListItem(domainName, domainId));
            }
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Starting again at page 0 means a narrower filter never asks for a page past the end of
        // the new results.
        LogGrid.CurrentPageIndex = 0; //지정해 줘야 오류가 나지 않음.
        LogGrid.Rebind();
    }

    protected void LogGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection myConn = new SqlConnection(GlobalConfig.ConnString);

        // A cleared picker falls back to the current date and time.
        DateTime BeginDate = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime EndDate = EndDatePicker.SelectedDate ?? DateTime.Now;

        // Invariant culture keeps the yyyyMMdd digits independent of the user's culture, and the
        // strict less-than against the end date plus one day makes the whole end day inclusive.
        string filter = String.Format(System.Globalization.CultureInfo.InvariantCulture, "wl_time >= '{0:yyyyMMdd}' AND wl_time < '{1:yyyyMMdd}' ", BeginDate, EndDate.AddDays(1));

        if (DomainList.SelectedValue != "all")
            filter += String.Format("AND wl_domain = '{0}' ", DomainList.SelectedValue.Replace("'", "''"));

        if (ClientipTextBox.Text != "")
            filter += String.Format("AND wl_ip LIKE '{0}%' ", ClientipTextBox.Text.Replace("'", "''"));

        if (MailAddrTextBox.Text != "")
            filter += String.Format("AND wl_loginaddr LIKE '%{0}%' ", MailAddrTextBox.Text.Replace("'", "''"));

        int operation;
        // The value "0" means all operations, and non-numeric values add no condition.
        if (OperationList.SelectedValue != "0" && Int32.TryParse(OperationList.SelectedValue, out operation))
            filter += String.Format("AND wl_operation = {0} ", operation);

        int pageIndex = LogGrid.CurrentPageIndex;
        // The page size is set here, before MasterTableView.PageSize is read below, so the query
        // uses the value just entered.
        LogGrid.PageSize = WebParam.GetIntValue(PageTextBox.Text, 3);

        DataSet ds = Mcsp.McWebAccessLogSelectPage(myConn, pageIndex,
                LogGrid.MasterTableView.PageSize, filter);

        // VirtualItemCount takes the total from the first cell of the first table, so the pager
        // can show every page while only the current page's rows are bound.
        LogGrid.MasterTableView.VirtualItemCount = (int)ds.Tables[0].Rows[0][0];
        LogGrid.DataSource = ds.Tables[1];
    }

    protected string GetLoginInfo(int operation)
    {
        return _logMsg[operation];
    }
}
