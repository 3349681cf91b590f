/*
 * Builds a log report for the date range chosen in two pickers. It loads per-event log rows and
 * folds them into one row per day plus a total row for Grid1. It plots the daily counts per
 * outcome on Chart1 and the counts per hour of day on Chart2, and binds a per-domain summary to
 * Grid2. Grid1_NeedDataSource drives the daily path: it calls CreateDailyTable and then both chart
 * methods on the same query result, and only after that appends the total row. Clicking Apply
 * rebinds both grids, which re-runs both data-source handlers against the current picker values.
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

public partial class MailServer_Report_ImapReport1 : System.Web.UI.Page
{
    /// <summary>
    /// Per-day counters filled by CreateDailyTable: one count per outcome code, plus running sums
    /// of each row's send bytes and send count. sendBytes is long, so a day's total can go past int
    /// range even though each row's value is read as an int.
    /// </summary>
    private class StatValue
    {
        public int successCount;
        public int authFailCount;
        public int svcDenyCount;
        public int sendCount;
        public int rtdsCount;
        public int overseasCount;
        public long sendBytes;

        /// <summary>
        /// Sets every counter to zero explicitly; the fields of a new class instance already
        /// default to zero, so the result is the same either way.
        /// </summary>
        public StatValue()
        {
            successCount = authFailCount = svcDenyCount = sendCount = rtdsCount = overseasCount = 0;
            sendBytes = 0;
        }
    }

    /// <summary>
    /// Sentinel date written into the "day" column of the appended total row. GetDateString
    /// compares against it to print the localized total label instead of a date, so no real log day
    /// may equal 1 January 1900.
    /// </summary>
    private static DateTime _summaryDate = new DateTime(1900, 1, 1);

    /// <summary>
    /// Sets the request thread's cultures from the current user's UI language before any controls
    /// are built. CurrentCulture gets a specific culture (a neutral code such as "de" becomes
    /// "de-DE") so that formats like {0:d} work. CurrentUICulture decides which local resources
    /// GetLocalResourceObject returns.
    /// </summary>
    protected override void InitializeCulture()
    {
        string id = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(id);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(id);
        base.InitializeCulture();
    }

    /**
     * Fields & Properties
     */
    #region Fields & Properties
    protected DefaultProfile Profile
    {
        // Typed view of the request's profile; the cast throws InvalidCastException if the
        // configured profile is not a DefaultProfile.
        get { return (DefaultProfile)Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    #endregion Fields & Properties

    /// <summary>
    /// The pickers are seeded with the last seven days through today only on the first request. On
    /// postbacks they keep the user's selection, which every handler below reads.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
            EndDatePicker.SelectedDate = DateTime.Today;
        }
    }

    /// <summary>
    /// Rebind makes each grid raise its NeedDataSource event again, and the charts are redrawn too
    /// because Grid1's handler draws them.
    /// </summary>
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        Grid1.Rebind();
        Grid2.Rebind();
    }

    protected void Grid1_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        // If a picker is empty, that bound falls back to the current time.
        DateTime beginTime = BeginDatePicker.SelectedDate.HasValue ? BeginDatePicker.SelectedDate.Value : DateTime.Now;
        DateTime endTime = EndDatePicker.SelectedDate.HasValue ? EndDatePicker.SelectedDate.Value : DateTime.Now;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // The upper bound is moved one day forward so that rows logged during the end day itself
        // fall inside the range passed to the query; picking 1 to 8 March passes 1 to 9 March.
        DataSet ds = McspReport.McImapLogSelectDailySum(conn, beginTime, endTime.AddDays(1));
        DataTable dt = CreateDailyTable(ds);
        // Both charts are drawn before the total row is appended below, so neither plots the sum
        // as if it were another day.
        DrawChart1(dt);
        DrawChart2(ds);

        int successCount = 0;
        int authFailCount = 0;
        int svcDenyCount = 0;
        int rtdsCount = 0;
        int overseasCount = 0;
        long sendBytes = 0;
        int sendCount = 0;
        // Sums each daily column over all days. The unboxing casts need the exact stored types,
        // int for counts and long for sendBytes, matching the columns CreateDailyTable declares.
        foreach (DataRow row in dt.Rows)
        {
            successCount += (int)row["success"];
            authFailCount += (int)row["authfail"];
            svcDenyCount += (int)row["svcDeny"];
            rtdsCount += (int)row["rtds"];
            overseasCount += (int)row["overseas"];
            sendBytes += (long)row["sendBytes"];
            sendCount += (int)row["sendCount"];
        }

        // Appends the total row, dated with the sentinel so that GetDateString renders it as the
        // total label.
        DataRow newRow = dt.NewRow();
        newRow["day"] = _summaryDate;
        newRow["success"] = successCount;
        newRow["authfail"] = authFailCount;
        newRow["svcDeny"] = svcDenyCount;
        newRow["rtds"] = rtdsCount;
        newRow["overseas"] = overseasCount;
        newRow["sendBytes"] = sendBytes;
        newRow["sendCount"] = sendCount;
        dt.Rows.Add(newRow);

        Grid1.DataSource = dt;
    }

    protected void Grid2_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        DateTime beginTime = BeginDatePicker.SelectedDate.HasValue ? BeginDatePicker.SelectedDate.Value : DateTime.Now;
        DateTime endTime = EndDatePicker.SelectedDate.HasValue ? EndDatePicker.SelectedDate.Value : DateTime.Now;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // The per-domain sums are bound exactly as the query returns them, over the same
        // one-day-extended range as Grid1.
        DataSet ds = McspReport.McImapLogSelectDomainSum(conn, beginTime, endTime.AddDays(1));
        Grid2.DataSource = ds;
    }

    /// <summary>
    /// Turns the event rows in ds's first table into one row per calendar day, from begin through
    /// end inclusive. Every day is seeded first, so days with no events still appear with zeros;
    /// picks of 1 and 3 March give three rows even if only 2 March has events.
    /// </summary>
    protected DataTable CreateDailyTable(DataSet ds)
    {
        DateTime beginTime = BeginDatePicker.SelectedDate.HasValue ? BeginDatePicker.SelectedDate.Value : DateTime.Today;
        DateTime endTime = EndDatePicker.SelectedDate.HasValue ? EndDatePicker.SelectedDate.Value : DateTime.Now;

        Dictionary<DateTime, StatValue> stats = new Dictionary<DateTime, StatValue>();
        for (DateTime date = beginTime; date <= endTime; date = date.AddDays(1))
            stats[date] = new StatValue();

        foreach (DataRow myRow in ds.Tables[0].Rows)
        {
            // Each event is filed under midnight of its begin time. The dictionary lookup throws
            // KeyNotFoundException if that day was not seeded from the picker range, so the seeded
            // keys must be midnight values covering every returned row.
            DateTime btime = (DateTime)myRow["sl_btime"];
            DateTime day = new DateTime(btime.Year, btime.Month, btime.Day);
            // Codes 0 to 4 each have their own counter. Any other code is counted as a success,
            // the same fallback GetErrorType uses for its label.
            switch ((int)myRow["sl_errcode"])
            {
                case 0:
                    stats[day].successCount++;
                    break;
                case 1:
                    stats[day].authFailCount++;
                    break;
                case 2:
                    stats[day].svcDenyCount++;
                    break;
                case 3:
                    stats[day].rtdsCount++;
                    break;
                case 4:
                    stats[day].overseasCount++;
                    break;
                default:
                    stats[day].successCount++;
                    break;
            }
            // Each row's bytes and send count are added to its day whatever its outcome code.
            stats[day].sendBytes += (int)myRow["sl_sendbytes"];
            stats[day].sendCount += (int)myRow["sl_sendcount"];
        }

        DataTable dt = new DataTable("DailySummary");
        dt.Columns.Add("day", typeof(DateTime));
        dt.Columns.Add("success", typeof(int));
        dt.Columns.Add("authfail", typeof(int));
        dt.Columns.Add("svcDeny", typeof(int));
        dt.Columns.Add("rtds", typeof(int));
        dt.Columns.Add("overseas", typeof(int));
        dt.Columns.Add("sendBytes", typeof(long));
        dt.Columns.Add("sendCount", typeof(int));
        // Walks the same dates as the seeding loop, so every lookup here finds a key.
        for (DateTime date = beginTime; date <= endTime; date = date.AddDays(1))
        {
            DataRow newRow = dt.NewRow();
            newRow["day"] = date;
            newRow["success"] = stats[date].successCount;
            newRow["authfail"] = stats[date].authFailCount;
            newRow["svcDeny"] = stats[date].svcDenyCount;
            newRow["rtds"] = stats[date].rtdsCount;
            newRow["overseas"] = stats[date].overseasCount;
            newRow["sendBytes"] = stats[date].sendBytes;
            newRow["sendCount"] = stats[date].sendCount;
            dt.Rows.Add(newRow);
        }

        return dt;
    }

    /// <summary>
    /// Plots one line per outcome counter across the days of dt, with one point per row in row
    /// order.
    /// </summary>
    protected void DrawChart1(DataTable dt)
    {
        Chart1.Clear();
        Chart1.Series.Clear();

        Chart1.PlotArea.XAxis.AutoScale = false;
        foreach (DataRow row in dt.Rows)
            Chart1.PlotArea.XAxis.AddItem(String.Format("{0:d}", (DateTime)row["day"]));
        // With autoscale off, the axis shows exactly the labels added above, and they are thinned
        // to about fifteen visible ones. span = itemCount / 15 + 1, and only every span-th label
        // is visible: 8 days gives span 1 (all shown), 31 days gives span 3 (labels 0, 3, …, 30,
        // eleven in all).
        int itemCount = Chart1.PlotArea.XAxis.Items.Count;
        int span = itemCount / 15 + 1;
        for (int i = 0; i < itemCount; i++)
        {
            ChartAxisItem item = Chart1.PlotArea.XAxis.Items[i];
            item.Visible = (i % span == 0);
        }

        // The five series use resource keys EM1, EM2, EM3, EM5 and EM6, the same keys GetErrorType
        // maps codes 0–4 to, so the legend matches the grid's labels.
        ChartSeries success = Chart1.CreateSeries(GetLocalResourceObject("EM1").ToString(), Color.Blue, Color.BlueViolet, ChartSeriesType.Line);
        success.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        success.Appearance.PointMark.Border.Color = Color.Blue;
        success.Appearance.PointMark.Dimensions.Height = 6;

        ChartSeries authFail = Chart1.CreateSeries(GetLocalResourceObject("EM2").ToString(), Color.Red, Color.Purple, ChartSeriesType.Line);
        authFail.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        authFail.Appearance.PointMark.Border.Color = Color.Red;
        authFail.Appearance.PointMark.Dimensions.Height = 6;

        ChartSeries svcDeny = Chart1.CreateSeries(GetLocalResourceObject("EM3").ToString(), Color.Pink, Color.LightPink, ChartSeriesType.Line);
        svcDeny.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        svcDeny.Appearance.PointMark.Border.Color = Color.Pink;
        svcDeny.Appearance.PointMark.Dimensions.Height = 6;

        ChartSeries rtds = Chart1.CreateSeries(GetLocalResourceObject("EM5").ToString(), Color.Yellow, Color.Yellow, ChartSeriesType.Line);
        rtds.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        rtds.Appearance.PointMark.Border.Color = Color.Yellow;
        rtds.Appearance.PointMark.Dimensions.Height = 6;

        ChartSeries overseas = Chart1.CreateSeries(GetLocalResourceObject("EM6").ToString(), Color.Green, Color.LightGreen, ChartSeriesType.Line);
        overseas.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        overseas.Appearance.PointMark.Border.Color = Color.Green;
        overseas.Appearance.PointMark.Dimensions.Height = 6;

        foreach (DataRow row in dt.Rows)
        {
            success.AddItem((double)((int)row["success"]));
            authFail.AddItem((double)((int)row["authfail"]));
            svcDeny.AddItem((double)((int)row["svcDeny"]));
            rtds.AddItem((double)((int)row["rtds"]));
            overseas.AddItem((double)((int)row["overseas"]));
        }
    }

    /// <summary>
    /// Counts events by the Hour of their begin time (0–23), ignoring the date, so a range of
    /// several days is folded into a single 24-hour profile.
    /// </summary>
    protected void DrawChart2(DataSet ds)
    {
        int[] successCounts = new int[24];
        int[] authFailCounts = new int[24];
        int[] rtdsCounts = new int[24];
        int[] overseasCounts = new int[24];
        for (int i = 0; i < 24; i++)
            successCounts[i] = authFailCounts[i] = rtdsCounts[i] = overseasCounts[i] = 0;

        foreach (DataRow myRow in ds.Tables[0].Rows)
        {
            DateTime btime = (DateTime)myRow["sl_btime"];
            int errCode = (int)myRow["sl_errcode"];
            // Only codes 0, 3 and 4 have their own bucket. Codes 1, 2 and any other value all go
            // to authFailCounts, so this chart has four series where Chart1 has five, and its
            // legend keys EM7 and EM8 differ from Chart1's.
            if (errCode == 0)
                successCounts[btime.Hour]++;
            else if (errCode == 3)
                rtdsCounts[btime.Hour]++;
            else if (errCode == 4)
                overseasCounts[btime.Hour]++;
            else
                authFailCounts[btime.Hour]++;
        }

        Chart2.Clear();
        Chart2.Series.Clear();

        Chart2.PlotArea.XAxis.AutoScale = false;
        // One axis label per hour, "0" to "23", matching the array indexes.
        for (int i = 0; i < 24; i++)
            Chart2.PlotArea.XAxis.AddItem(String.Format("{0}", i));

        ChartSeries rtds = Chart2.CreateSeries(GetLocalResourceObject("EM5").ToString(), Color.Blue, Color.BlueViolet, ChartSeriesType.Bar);
        rtds.Appearance.FillStyle.FillSettings.GradientMode = Telerik.Charting.Styles.GradientFillStyle.Bar;
        rtds.Appearance.FillStyle.MainColor = Color.FromArgb(255, 116, 73);
        rtds.Appearance.FillStyle.SecondColor = Color.FromArgb(255, 17, 37);

        ChartSeries overseas = Chart2.CreateSeries(GetLocalResourceObject("EM6").ToString(), Color.Blue, Color.BlueViolet, ChartSeriesType.Bar);
        overseas.Appearance.FillStyle.FillSettings.GradientMode = Telerik.Charting.Styles.GradientFillStyle.Bar;
        overseas.Appearance.FillStyle.MainColor = Color.FromArgb(169, 10, 255);
        overseas.Appearance.FillStyle.SecondColor = Color.FromArgb(215, 96, 255);

        ChartSeries authFail = Chart2.CreateSeries(GetLocalResourceObject("EM7").ToString(), Color.Blue, Color.BlueViolet, ChartSeriesType.Bar);
        authFail.Appearance.FillStyle.FillSettings.GradientMode = Telerik.Charting.Styles.GradientFillStyle.Bar;
        authFail.Appearance.FillStyle.MainColor = Color.FromArgb(253, 226, 0);
        authFail.Appearance.FillStyle.SecondColor = Color.FromArgb(253, 156, 0);

        ChartSeries success = Chart2.CreateSeries(GetLocalResourceObject("EM8").ToString(), Color.Blue, Color.BlueViolet, ChartSeriesType.Bar);
        success.Appearance.FillStyle.FillSettings.GradientMode = Telerik.Charting.Styles.GradientFillStyle.Bar;
        success.Appearance.FillStyle.MainColor = Color.FromArgb(199, 243, 178);
        success.Appearance.FillStyle.SecondColor = Color.FromArgb(17, 147, 7);

        // Each series receives exactly 24 points, and point i lines up with axis label i.
        for (int i = 0; i < 24; i++)
        {
            success.AddItem((double)successCounts[i]);
            authFail.AddItem((double)authFailCounts[i]);
            rtds.AddItem((double)rtdsCounts[i]);
            overseas.AddItem((double)overseasCounts[i]);
        }
    }

    /// <summary>
    /// Formats the day column. The sentinel date becomes the localized total label; any other date
    /// is printed in the short date format of the culture set in InitializeCulture.
    /// </summary>
    protected string GetDateString(DateTime day)
    {
        if (day == _summaryDate)
            return GetLocalResourceObject("Total").ToString();
        else
            return String.Format("{0:d}", day);
    }

    /// <summary>
    /// Maps an outcome code to its localized label. Code 0 and any code outside 1–4 give the EM1
    /// label, matching how CreateDailyTable counts them.
    /// </summary>
    protected string GetErrorType(int errCode)
    {
        switch (errCode)
        {
            case 1:
                return GetLocalResourceObject("EM2").ToString();
            case 2:
                return GetLocalResourceObject("EM3").ToString();
            case 3:
                return GetLocalResourceObject("EM5").ToString();
            case 4:
                return GetLocalResourceObject("EM6").ToString();
            default:
                return GetLocalResourceObject("EM1").ToString();
        }
    }
}
