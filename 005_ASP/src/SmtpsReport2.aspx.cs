/*
 * Builds a send-failure report for the chosen date range. CreateDailyTable counts failed log rows
 * per day; Grid1 shows those counts plus a total row, and Chart1 plots them. Grid2 lists error
 * domains, and expanding one of its rows fills a detail table queried for that row's from/to
 * domain pair and error code. Clicking Apply rebinds both grids; Grid2_DetailTableDataBind fills a
 * detail table only when a row is expanded.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Drawing;
using System.Collections.Generic;
using Telerik.Charting;
using Telerik.Charting.Styles;
using Telerik.Web.UI;

using TORVINIA.MailCarrier;
using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_Report_SmtpsReport2 : System.Web.UI.Page
{
    /// <summary>
    /// Sentinel day for the total row; GetDateString swaps it for the localized total label.
    /// </summary>
    private static DateTime _summaryDate = new DateTime(1900, 1, 1);

    protected override void InitializeCulture()
    {
        string language = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(language);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(language);
        base.InitializeCulture();
    }

    /**
     * Fields & Properties
     */
    #region Fields & Properties
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    #endregion Fields & Properties

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
            EndDatePicker.SelectedDate = DateTime.Today;
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        Grid1.Rebind();
        Grid2.Rebind();
    }

    protected void Grid1_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        DataTable dt = CreateDailyTable();
        // The chart is drawn before the total row is appended, so the total appears only in the
        // grid.
        DrawChart1(dt);

        int failCount = 0;

        foreach (DataRow row in dt.Rows)
        {
            failCount += (int)row["fail"];
        }

        DataRow newRow = dt.NewRow();
        newRow["day"] = _summaryDate;
        newRow["fail"] = failCount;
        dt.Rows.Add(newRow);

        Grid1.DataSource = dt;
    }

    protected void Grid2_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        DateTime beginTime = BeginDatePicker.SelectedDate.HasValue ? BeginDatePicker.SelectedDate.Value : DateTime.Now;
        DateTime endTime = EndDatePicker.SelectedDate.HasValue ? EndDatePicker.SelectedDate.Value : DateTime.Now;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // The upper bound is extended by one day so the whole end day is included, the same bound
        // the daily table and the detail rows use.
        DataSet ds = McspReport.McSmtpsLogSelectErrorDomain(conn, beginTime, endTime.AddDays(1));
        Grid2.DataSource = ds;
    }

    protected void Grid2_DetailTableDataBind(object source, GridDetailTableDataBindEventArgs e)
    {
        // Reads the parent row's cells by column unique name, so Grid2's markup must define the
        // sl_from_domain, sl_to_domain and sl_errcode columns.
        GridDataItem dataItem = (GridDataItem)e.DetailTableView.ParentItem;
        string domainFrom = dataItem["sl_from_domain"].Text;
        string domainTo = dataItem["sl_to_domain"].Text;
        // int.Parse throws FormatException if the error-code cell does not render as a plain
        // integer.
        int errCode = int.Parse(dataItem["sl_errcode"].Text);

        DateTime beginTime = BeginDatePicker.SelectedDate.HasValue ? BeginDatePicker.SelectedDate.Value : DateTime.Now;
        DateTime endTime = EndDatePicker.SelectedDate.HasValue ? EndDatePicker.SelectedDate.Value : DateTime.Now;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = McspReport.McSmtpsLogSelectErrorDomainEx(conn, beginTime, endTime.AddDays(1), domainFrom, domainTo, errCode);
        e.DetailTableView.DataSource = ds;
    }

    protected DataTable CreateDailyTable()
    {
        // Begin is cut to midnight so the seeded keys line up with the midnight day derived from
        // each row. End may keep a time of day, which only limits how far the seeding loop runs.
        DateTime beginTime = BeginDatePicker.SelectedDate.HasValue ? BeginDatePicker.SelectedDate.Value.Date : DateTime.Today;
        DateTime endTime = EndDatePicker.SelectedDate.HasValue ? EndDatePicker.SelectedDate.Value : DateTime.Now;
        Dictionary<DateTime, int> statDict = new Dictionary<DateTime, int>();
        for (DateTime date = beginTime; date <= endTime; date = date.AddDays(1))
        {
            statDict[date] = 0;
        }

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = McspReport.McSmtpsLogSelectDailySum(conn, beginTime, endTime.AddDays(1));
        foreach (DataRow myRow in ds.Tables[0].Rows)
        {
            DateTime time = (DateTime)myRow["sl_time"];
            DateTime day = new DateTime(time.Year, time.Month, time.Day);

            // A row counts as one failure for its day when sl_errtype is nonzero; rows with zero
            // add nothing. The lookup throws KeyNotFoundException for a row whose day was not
            // seeded from the range.
            int errType = (int)myRow["sl_errtype"];
            if (errType != 0)
                statDict[day]++;
        }

        DataTable dt = new DataTable("DailySummary");
        dt.Columns.Add("day", typeof(DateTime));
        dt.Columns.Add("fail", typeof(int));
        // Same date walk as the seeding loop, so every day from begin to end appears, with zero if
        // it had no failures.
        for (DateTime date = beginTime; date <= endTime; date = date.AddDays(1))
        {
            DataRow newRow = dt.NewRow();
            newRow["day"] = date;
            newRow["fail"] = statDict[date];
            dt.Rows.Add(newRow);
        }

        return dt;
    }

    protected void DrawChart1(DataTable dt)
    {
        Chart1.Clear();
        Chart1.Series.Clear();

        Chart1.PlotArea.XAxis.AutoScale = false;
        foreach (DataRow row in dt.Rows)
            Chart1.PlotArea.XAxis.AddItem(String.Format("{0:d}", (DateTime)row["day"]));
        int itemCount = Chart1.PlotArea.XAxis.Items.Count;
        // Thins the axis labels: span = itemCount / 15 + 1 and only every span-th label stays
        // visible, so 31 days gives span 3 and eleven labels.
        int span = itemCount / 15 + 1;
        for (int i = 0; i < itemCount; i++)
        {
            ChartAxisItem item = Chart1.PlotArea.XAxis.Items[i];
            item.Visible = (i % span == 0);
        }

        ChartSeries failDays = Chart1.CreateSeries(GetLocalResourceObject("SendFailed").ToString(), Color.Red, Color.PaleVioletRed, ChartSeriesType.Line);
        failDays.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        failDays.Appearance.PointMark.Border.Color = Color.Red;
        failDays.Appearance.PointMark.Dimensions.Height = 6;

        foreach (DataRow row in dt.Rows)
        {
            failDays.AddItem((double)((int)row["fail"]));
        }
    }

    protected string GetDateString(DateTime day)
    {
        if (day == _summaryDate)
            return GetLocalResourceObject("Total").ToString();
        else
            return String.Format("{0:d}", day);
    }

    /// <summary>
    /// Maps an error type to a short label. Type 0 and any value outside 1–3 read as "OK", which
    /// matches CreateDailyTable counting only nonzero types as failures.
    /// </summary>
    protected string GetErrorType(int errType)
    {
        switch (errType)
        {
            case 1:
                return "DNS";
            case 2:
                return "TCP";
            case 3:
                return "SMTP";
            default:
                return "OK";
        }
    }
}
