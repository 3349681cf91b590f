/*
 * Builds a POP3 log report for a chosen date range: a per-day table with a totals row, a stacked
 * per-day chart, an hourly bar chart and a per-domain grid. Grid1's data-source handler fetches
 * the daily log rows once. It hands them to CreateDailyTable, whose result feeds DrawChart1 and
 * the grid, and to DrawChart2 for the hourly counts. Grid2 runs its own domain query over the same
 * range. Both grids rebuild when ApplyButton rebinds them, and each handler reads the range from
 * the two date pickers, so charts and grids follow the pickers' current values.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using Telerik.Web.UI;
using Telerik.Charting;

using TORVINIA.MailCarrier;
using TORVINIA.MailCarrier.StgBase;


/// <summary>
/// Pop3Log-Report
/// </summary>
public partial class MailServer_Report_Pop3Report1 : System.Web.UI.Page
{
    /// <summary>
    /// Sets the thread cultures from the user's UI language before controls load.
    /// CreateSpecificCulture turns a neutral name into a specific culture, so the {0:d} date
    /// formats below get a concrete pattern. The UI culture picks which local resources
    /// GetLocalResourceObject reads.
    /// </summary>
    protected override void InitializeCulture()
    {
        string culture = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(culture);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // On first load only, the pickers show the last seven days up to today, which is eight
        // calendar days inclusive. Postbacks keep whatever range the user picked.
        if (!IsPostBack)
        {
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
            EndDatePicker.SelectedDate = DateTime.Today;
        }
    }

    /// <summary>
    /// Rebind makes each grid raise its NeedDataSource handler, which re-reads the pickers, so both
    /// queries and both charts are rebuilt for the new range.
    /// </summary>
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        Grid1.Rebind();
        Grid2.Rebind();
    }

    protected void Grid1_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        // A cleared picker falls back to the current moment.
        DateTime bdate = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime edate = EndDatePicker.SelectedDate ?? DateTime.Now;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        // The end is pushed one day forward so that rows logged at any time on the end day itself
        // fall inside the queried range.
        DataSet ds = McspReport.McPop3LogSelectDailySum(conn, bdate, edate.AddDays(1));

        // Both charts are drawn before the totals row is added, so the totals never appear as a
        // chart point. DrawChart2 takes the raw rows instead of the per-day table because it needs
        // the hour of each row.
        DataTable daily = CreateDailyTable(ds);
        DrawChart1(daily);
        DrawChart2(ds);

        // Sums each column across the per-day rows. Bytes use a long to match the table's long
        // sendBytes column, which the (long) cast requires.
        int totalSuccessCount = 0, totalAuthFailCount = 0, totalsvcDenyCount = 0, totalmboxLockCount = 0, totalrtdsCount = 0, totaloverseasCount = 0;
        long totalSendBytes = 0;
        int totalSendCount = 0;
        foreach (DataRow dr in daily.Rows)
        {
            totalSuccessCount += (int)dr["success"];
            totalAuthFailCount += (int)dr["authfail"];
            totalsvcDenyCount += (int)dr["svcDeny"];
            totalmboxLockCount += (int)dr["mboxLock"];
            totalrtdsCount += (int)dr["rtds"];
            totaloverseasCount += (int)dr["overseas"];
            totalSendBytes += (long)dr["sendBytes"];
            totalSendCount += (int)dr["sendCount"];
        }

        // The totals row carries the _summaryDate sentinel in its day column. GetDateString
        // recognises it and shows the localized total label instead of a date.
        DataRow dr0 = daily.NewRow();
        dr0["day"] = _summaryDate;
        dr0["success"] = totalSuccessCount;
        dr0["authfail"] = totalAuthFailCount;
        dr0["svcDeny"] = totalsvcDenyCount;
        dr0["mboxLock"] = totalmboxLockCount;
        dr0["rtds"] = totalrtdsCount;
        dr0["overseas"] = totaloverseasCount;
        dr0["sendBytes"] = totalSendBytes;
        dr0["sendCount"] = totalSendCount;
        daily.Rows.Add(dr0);

        Grid1.DataSource = daily;
    }

    /// <summary>
    /// Domain summary for the same range, with the end day extended by one as in Grid1.
    /// </summary>
    protected void Grid2_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        DateTime bdate = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime edate = EndDatePicker.SelectedDate ?? DateTime.Now;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = McspReport.McPop3LogSelectDomainSum(conn, bdate, edate.AddDays(1));
        Grid2.DataSource = ds;
    }

    /// <summary>
    /// Seeds one StatValue per calendar day from begin to end, then sorts each raw log row into its
    /// day by error code. Days without rows stay in the table with zero counts, so the chart's
    /// x-axis has no gaps.
    /// </summary>
    protected DataTable CreateDailyTable(DataSet ds)
    {
        #region DataTable 작성

        DateTime bdate = BeginDatePicker.SelectedDate ?? DateTime.Today;
        DateTime edate = EndDatePicker.SelectedDate ?? DateTime.Now;

        Dictionary<DateTime, StatValue> stat = new Dictionary<DateTime, StatValue>();
        // Every row's date must fall on one of these seeded days, because the loop below indexes
        // stat[day] without adding keys.
        for (DateTime day = bdate; day <= edate; day = day.AddDays(1))
            stat[day] = new StatValue();

        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            DateTime d = (DateTime)dr["sl_btime"];
            // Drops the time of day so that all rows from one day share one key.
            DateTime day = new DateTime(d.Year, d.Month, d.Day);
            int errCode = (int)dr["sl_errcode"];

            // Codes 1 to 5 each have their own counter, and any other code, including 0, counts as
            // success. Example: codes 0, 1, 4 and 7 on one day give success 2, authfail 1 and rtds
            // 1.
            switch (errCode)
            {
                case 1:
                    stat[day].authFailCount++;
                    break;
                case 2:
                    stat[day].svcDenyCount++;
                    break;
                case 3:
                    stat[day].mboxLockCount++;
                    break;
                case 4:
                    stat[day].rtdsCount++;
                    break;
                case 5:
                    stat[day].overseasCount++;
                    break;
                default:
                    stat[day].successCount++;
                    break;
            }
            // Bytes and counts are added for every row, whatever its code.
            stat[day].sendBytes += (int)dr["sl_sendbytes"];
            stat[day].sendCount += (int)dr["sl_sendcount"];
        }

        DataTable dt = new DataTable("DailySummary");
        dt.Columns.Add("day", typeof(DateTime));
        dt.Columns.Add("success", typeof(int));
        dt.Columns.Add("authfail", typeof(int));
        dt.Columns.Add("svcDeny", typeof(int));
        dt.Columns.Add("mboxLock", typeof(int));
        dt.Columns.Add("rtds", typeof(int));
        dt.Columns.Add("overseas", typeof(int));
        dt.Columns.Add("sendBytes", typeof(long));
        dt.Columns.Add("sendCount", typeof(int));
        // Walks the same range again so rows come out in calendar order rather than dictionary
        // order.
        for (DateTime day = bdate; day <= edate; day = day.AddDays(1))
        {
            DataRow dataRow = dt.NewRow();
            dataRow["day"] = day;
            dataRow["success"] = stat[day].successCount;
            dataRow["authfail"] = stat[day].authFailCount;
            dataRow["svcDeny"] = stat[day].svcDenyCount;
            dataRow["mboxLock"] = stat[day].mboxLockCount;
            dataRow["rtds"] = stat[day].rtdsCount;
            dataRow["overseas"] = stat[day].overseasCount;
            dataRow["sendBytes"] = stat[day].sendBytes;
            dataRow["sendCount"] = stat[day].sendCount; ;
            dt.Rows.Add(dataRow);
        }
        #endregion
        return dt;
    }

    #region DrawChart
    /// <summary>
    /// Draws one stacked area series per outcome, with one x-axis label per day. The series follow
    /// the EM1 to EM6 resources in the same order that GetErrorType uses for those outcomes.
    /// </summary>
    protected void DrawChart1(DataTable dt)
    {
        #region Chart1 그림
        Chart1.Clear();
        Chart1.Series.Clear();

        Chart1.PlotArea.XAxis.AutoScale = false;

        foreach (DataRow dr in dt.Rows)
            Chart1.PlotArea.XAxis.AddItem(string.Format("{0:d}", (DateTime)dr["day"]));

        // Thins the visible labels to at most 15 with step = count / 15 + 1. For example, 8 days
        // give step 1, so all labels show, and 31 days give step 3, so labels 0, 3, 6 and so on
        // show.
        int count = Chart1.PlotArea.XAxis.Items.Count;
        int step = count / 15 + 1;
        for (int i = 0; i < count; i++)
        {
            Chart1.PlotArea.XAxis.Items[i].Visible = (i % step == 0);
        }

        ChartSeries series1 = Chart1.CreateSeries(GetLocalResourceObject("EM1").ToString(), System.Drawing.Color.Blue,
            System.Drawing.Color.BlueViolet, Telerik.Charting.ChartSeriesType.StackedSplineArea);
        series1.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        series1.Appearance.PointMark.Border.Color = System.Drawing.Color.Blue;
        series1.Appearance.PointMark.Dimensions.Height = 6;

        ChartSeries series2 = Chart1.CreateSeries(GetLocalResourceObject("EM2").ToString(), System.Drawing.Color.Red,
            System.Drawing.Color.Purple, Telerik.Charting.ChartSeriesType.StackedSplineArea);
        series2.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        series2.Appearance.PointMark.Border.Color = System.Drawing.Color.Red;
        series2.Appearance.PointMark.Dimensions.Height = 6;

        ChartSeries series3 = Chart1.CreateSeries(GetLocalResourceObject("EM3").ToString(), System.Drawing.Color.Pink,
            System.Drawing.Color.LightPink, Telerik.Charting.ChartSeriesType.StackedSplineArea);
        series3.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        series3.Appearance.PointMark.Border.Color = System.Drawing.Color.Pink;
        series3.Appearance.PointMark.Dimensions.Height = 6;

        ChartSeries series4 = Chart1.CreateSeries(GetLocalResourceObject("EM4").ToString(), System.Drawing.Color.Violet,
            System.Drawing.Color.Turquoise, Telerik.Charting.ChartSeriesType.StackedSplineArea);
        series4.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        series4.Appearance.PointMark.Border.Color = System.Drawing.Color.Violet;
        series4.Appearance.PointMark.Dimensions.Height = 6;

        ChartSeries series5 = Chart1.CreateSeries(GetLocalResourceObject("EM5").ToString(), System.Drawing.Color.Yellow,
            System.Drawing.Color.Yellow, Telerik.Charting.ChartSeriesType.StackedSplineArea);
        series5.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        series5.Appearance.PointMark.Border.Color = System.Drawing.Color.Yellow;
        series5.Appearance.PointMark.Dimensions.Height = 6;

        ChartSeries series6 = Chart1.CreateSeries(GetLocalResourceObject("EM6").ToString(), System.Drawing.Color.Green,
            System.Drawing.Color.LightGreen, Telerik.Charting.ChartSeriesType.StackedSplineArea);
        series6.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        series6.Appearance.PointMark.Border.Color = System.Drawing.Color.Green;
        series6.Appearance.PointMark.Dimensions.Height = 6;

        // Each series gets one point per day in row order, so point i lines up with x-axis label
        // i.
        foreach (DataRow dr in dt.Rows)
        {
            series1.AddItem((int)dr["success"]);
            series2.AddItem((int)dr["authfail"]);
            series3.AddItem((int)dr["svcDeny"]);
            series4.AddItem((int)dr["mboxLock"]);
            series5.AddItem((int)dr["rtds"]);
            series6.AddItem((int)dr["overseas"]);
        }
        #endregion
    }

    /// <summary>
    /// Counts raw rows by hour of day (0 to 23), summed over every day in the range, then draws
    /// four bar series with one x-axis slot per hour.
    /// </summary>
    protected void DrawChart2(DataSet ds)
    {
        DateTime bdate = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime edate = EndDatePicker.SelectedDate ?? DateTime.Now;

        #region DataTable 작성

        int[] hourStat_success = new int[24];
        int[] hourStat_error = new int[24];
        int[] hourStat_rtds = new int[24];
        int[] hourStat_overseas = new int[24];
        for (int hour = 0; hour < 24; hour++)
            hourStat_success[hour] = hourStat_error[hour] = hourStat_rtds[hour] = hourStat_overseas[hour] = 0;

        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            DateTime d = (DateTime)dr["sl_btime"];
            int errCode = (int)dr["sl_errcode"];

            // The grouping differs from CreateDailyTable. Here only code 0 counts as success,
            // codes 4 and 5 keep their own bars, and every other code, including 1 to 3 and any
            // unknown value, goes to the error bar.
            if (errCode == 0)
                hourStat_success[d.Hour]++;
            else if (errCode == 4)
                hourStat_rtds[d.Hour]++;
            else if (errCode == 5)
                hourStat_overseas[d.Hour]++;
            else
                hourStat_error[d.Hour]++;
        }

        #endregion
        #region Chart2 그림

        Chart2.Clear();
        Chart2.Series.Clear();

        Chart2.PlotArea.XAxis.AutoScale = false;

        for (int i = 0; i < 24; i++)
            Chart2.PlotArea.XAxis.AddItem(string.Format("{0}", i));

        // Which array feeds which series is set by the AddItem calls below, and EM5 to EM8 give
        // the legend text.
        ChartSeries rtdsSeries = Chart2.CreateSeries(GetLocalResourceObject("EM5").ToString(), System.Drawing.Color.Blue,
            System.Drawing.Color.BlueViolet, Telerik.Charting.ChartSeriesType.Bar);
        rtdsSeries.Appearance.FillStyle.FillSettings.GradientMode = Telerik.Charting.Styles.GradientFillStyle.Horizontal;
        rtdsSeries.Appearance.FillStyle.MainColor = System.Drawing.Color.FromArgb(0xFF, 116, 73);
        rtdsSeries.Appearance.FillStyle.SecondColor = System.Drawing.Color.FromArgb(0xFF, 17, 37);

        ChartSeries overseasSeries = Chart2.CreateSeries(GetLocalResourceObject("EM6").ToString(), System.Drawing.Color.Blue,
            System.Drawing.Color.BlueViolet, Telerik.Charting.ChartSeriesType.Bar);
        overseasSeries.Appearance.FillStyle.FillSettings.GradientMode = Telerik.Charting.Styles.GradientFillStyle.Horizontal;
        overseasSeries.Appearance.FillStyle.MainColor = System.Drawing.Color.FromArgb(0xA9, 0x0A, 0xFF);
        overseasSeries.Appearance.FillStyle.SecondColor = System.Drawing.Color.FromArgb(0xD7, 0x60, 0xFF);

        ChartSeries errorSeries = Chart2.CreateSeries(GetLocalResourceObject("EM7").ToString(), System.Drawing.Color.Blue,
            System.Drawing.Color.BlueViolet, Telerik.Charting.ChartSeriesType.Bar);
        errorSeries.Appearance.FillStyle.FillSettings.GradientMode = Telerik.Charting.Styles.GradientFillStyle.Horizontal;
        errorSeries.Appearance.FillStyle.MainColor = System.Drawing.Color.FromArgb(0xFD, 0xE2, 0x00);
        errorSeries.Appearance.FillStyle.SecondColor = System.Drawing.Color.FromArgb(0xFD, 0x9C, 0x00);

        ChartSeries successSeries = Chart2.CreateSeries(GetLocalResourceObject("EM8").ToString(), System.Drawing.Color.Blue,
            System.Drawing.Color.BlueViolet, Telerik.Charting.ChartSeriesType.Bar);
        successSeries.Appearance.FillStyle.FillSettings.GradientMode = Telerik.Charting.Styles.GradientFillStyle.Horizontal;
        successSeries.Appearance.FillStyle.MainColor = System.Drawing.Color.FromArgb(0xC7, 0xF3, 0xB2);
        successSeries.Appearance.FillStyle.SecondColor = System.Drawing.Color.FromArgb(0x11, 0x93, 0x07);

        // Adds one point per hour to each series in hour order, matching the 24 labels added
        // above.
        for (int i = 0; i < 24; i++)
        {
            successSeries.AddItem(hourStat_success[i]);
            errorSeries.AddItem(hourStat_error[i]);
            rtdsSeries.AddItem(hourStat_rtds[i]);
            overseasSeries.AddItem(hourStat_overseas[i]);
        }
        #endregion
    }
    #endregion

    #region Utilities
    /// <summary>
    /// Returns the localized total label for the sentinel date and the culture's short date format
    /// for any other day.
    /// </summary>
    protected string GetDateString(DateTime day)
    {
        if (day == _summaryDate)
            return GetLocalResourceObject("Total").ToString();

        return string.Format("{0:d}", day);
    }

    /// <summary>
    /// Maps an error code to the same EM1 to EM6 resource names that Chart1 uses. As in
    /// CreateDailyTable, 0 and any unknown code resolve to EM1, the success series label.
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
                return GetLocalResourceObject("EM4").ToString();
            case 4:
                return GetLocalResourceObject("EM5").ToString();
            case 5:
                return GetLocalResourceObject("EM6").ToString();
            default:
                return GetLocalResourceObject("EM1").ToString();
        }
    }
    #endregion

    /// <summary>
    /// Tags the totals row only. It must not coincide with a day in the report range, or
    /// GetDateString would show that day as the total.
    /// </summary>
    private static DateTime _summaryDate = new DateTime(1900, 1, 1);
    /// <summary>
    /// Per-day counters filled by CreateDailyTable. sendBytes is a long so the summed byte counts
    /// are held wider than the per-row int values.
    /// </summary>
    private class StatValue
    {
        public int successCount;
        public int authFailCount;
        public int svcDenyCount;
        public int mboxLockCount;
        public int rtdsCount;
        public int overseasCount;
        public long sendBytes;
        public int sendCount;

        public StatValue()
        {
            successCount = authFailCount = svcDenyCount = mboxLockCount = rtdsCount = sendCount = overseasCount = 0;
            sendBytes = 0;
        }
    }
}
