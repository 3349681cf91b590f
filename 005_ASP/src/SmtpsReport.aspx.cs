/*
 * Builds an SMTP delivery report for a date range picked with two date pickers: a per-day grid
 * ending in a total row, a per-day line chart, an hour-of-day bar chart, and two per-domain grids.
 * Grid1's data handler makes one log query, folds it into a day-by-day table through
 * CreateDailyTable, draws both charts, and then appends a total row keyed by a sentinel date that
 * GetDateString shows as a label. Each grid queries on its own, and the Apply button rebinds all
 * three so they follow the pickers. A missing picker date falls back to the current time.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using System.Threading;
using System.Collections.Generic;
using Telerik.Web.UI;

using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_Report_SmtpsReport1 : System.Web.UI.Page
{
    protected override void InitializeCulture()
    {
        string culture = WebUser.CurrentUser.UiLanguage;

        Thread.CurrentThread.CurrentCulture =
                                    CultureInfo.CreateSpecificCulture(culture);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);

        base.InitializeCulture();
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // The default range of the last seven days through today is set only on the first request;
        // later postbacks keep whatever the user picked.
        if (!IsPostBack)
        {
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
            EndDatePicker.SelectedDate = DateTime.Today;
        }
    }

    protected void Grid1_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        DateTime beginTime = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime endTime = EndDatePicker.SelectedDate ?? DateTime.Now;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // The end passed is one day after the picked end date, so a range of the 1st to the 7th is
        // queried as the 1st to the 8th, which takes in the whole last day.
        DataSet ds = McspReport.McSmtpsLogSelectDailySum(conn, beginTime, endTime.AddDays(1));
        DataTable dt = CreateDailyTable(ds);

        // The charts are drawn before the total row is appended, so the line chart has one point
        // per day and none for the total.
        DrawChart1(dt);
        DrawChart2(ds);

        // total sum
        int totalSuccess = 0;
        int totalFail = 0;
        long totalBytes = 0;
        // The totals are summed over the daily rows only, because the total row is added after
        // this loop.
        foreach (DataRow row in dt.Rows)
        {
            totalSuccess += (int)row["success"];
            totalFail += (int)row["fail"];
            totalBytes += (long)row["bytes"];
        }

        DataRow sumRow = dt.NewRow();
        // The 1900-01-01 sentinel marks this row as the total; GetDateString compares against it
        // to print the Total text in place of a date.
        sumRow["day"] = _summaryDate;
        sumRow["success"] = totalSuccess;
        sumRow["fail"] = totalFail;
        sumRow["bytes"] = totalBytes;
        dt.Rows.Add(sumRow);

        Grid1.DataSource = dt;
    }

    protected void Grid2_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        DateTime beginTime = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime endTime = EndDatePicker.SelectedDate ?? DateTime.Now;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = McspReport.McSmtpsLogSelectDomainSum(conn, beginTime, endTime.AddDays(1));
        Grid2.DataSource = ds;
    }
    protected void Grid3_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        DateTime beginTime = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime endTime = EndDatePicker.SelectedDate ?? DateTime.Now;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = McspReport.McSmtpsLogSelectFromDomainSum(conn, beginTime, endTime.AddDays(1));
        Grid3.DataSource = ds;
    }
    /// <summary>
    /// Each rebind makes its grid rerun its own data handler with the current picker values;
    /// Grid1's handler also redraws both charts.
    /// </summary>
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        Grid1.Rebind();
        Grid2.Rebind();
        Grid3.Rebind();
    }
    /// <summary>
    /// Every day from begin to end, both inclusive, gets an entry up front, so days without any log
    /// still appear with zero counts. For example, the 1st to the 3rd gives three rows.
    /// </summary>
    protected DataTable CreateDailyTable(DataSet ds)
    {
        DateTime beginTime = (BeginDatePicker.SelectedDate ?? DateTime.Now).Date;
        DateTime endTime = (EndDatePicker.SelectedDate ?? DateTime.Now).Date;

        Dictionary<DateTime, StatValue> dict = new Dictionary<DateTime, StatValue>(); 
        for (DateTime day = beginTime; day <= endTime; day = day.AddDays(1))
            dict[day] = new StatValue();

        foreach (DataRow row in ds.Tables[0].Rows)
        {
            DateTime time = (DateTime)row["sl_time"];
            // Log rows are bucketed by calendar day; a row whose day lies outside the picked range
            // has no entry in the dictionary, and the lookup throws.
            DateTime day = new DateTime(time.Year, time.Month, time.Day);

            // Any non-zero error type counts as a failure, whichever kind of error it is.
            int errType = (int)row["sl_errtype"];
            if (errType == 0) dict[day].successCount++;
            else dict[day].failCount++;
            // Bytes are read as int per row but added into a long, so the daily total can exceed
            // the int range.
            dict[day].bytes += (int)row["sl_bytes"];
        }

        DataTable dt = new DataTable("DailySummary");
        dt.Columns.Add("day", typeof(DateTime));
        dt.Columns.Add("success", typeof(int));
        dt.Columns.Add("fail", typeof(int));
        dt.Columns.Add("bytes", typeof(long));

        for (DateTime day = beginTime; day <= endTime; day = day.AddDays(1))
        {
            DataRow row = dt.NewRow();
            row["day"] = day;
            row["success"] = dict[day].successCount;
            row["fail"] = dict[day].failCount;
            row["bytes"] = dict[day].bytes;

            dt.Rows.Add(row);
        }
        return dt;
    }

    protected void DrawChart1(DataTable dt)
    {
        Chart1.Clear();
        Chart1.Series.Clear();

        Chart1.PlotArea.XAxis.AutoScale = false;

        foreach (DataRow row in dt.Rows)
        {
            Chart1.PlotArea.XAxis.AddItem(string.Format("{0:d}", (DateTime)row["day"]));
        }

        int itemCount = Chart1.PlotArea.XAxis.Items.Count;
        // Shows about 15 labels at most: 8 days gives skip 1, so every label is shown, while 31
        // days gives 31/15+1 = 3, so labels 0, 3, 6 and so on up to 30 are shown, eleven in all.
        int skip = itemCount / 15 + 1;
        for (int i = 0; i < itemCount; i++)
        {
            Telerik.Charting.ChartAxisItem xAxisItem = Chart1.PlotArea.XAxis.Items[i];
            xAxisItem.Visible = ((i % skip) == 0);
        }

        Telerik.Charting.ChartSeries successSeries = Chart1.CreateSeries(GetLocalResourceObject("SentOK").ToString(),
            System.Drawing.Color.Blue, System.Drawing.Color.BlueViolet, Telerik.Charting.ChartSeriesType.Line);

        successSeries.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        successSeries.Appearance.PointMark.Border.Color = System.Drawing.Color.Blue;
        successSeries.Appearance.PointMark.Dimensions.Height = 6;

        Telerik.Charting.ChartSeries failSeries = Chart1.CreateSeries(GetLocalResourceObject("SendFailed").ToString(),
            System.Drawing.Color.Red, System.Drawing.Color.Purple, Telerik.Charting.ChartSeriesType.Line);

        failSeries.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        failSeries.Appearance.PointMark.Border.Color = System.Drawing.Color.Red;
        failSeries.Appearance.PointMark.Dimensions.Height = 6;

        foreach (DataRow row in dt.Rows)
        {
            successSeries.AddItem((int)row["success"]);
            failSeries.AddItem((int)row["fail"]);
        }
    }

    protected void DrawChart2(DataSet ds)
    {
        // Counts are bucketed by hour of day, 0 to 23, across all days in the range, so each bar
        // is a total over every day at that hour.
        int[] sCount = new int[24];
        int[] fCount = new int[24];
        for (int i = 0; i < 24; i++) sCount[i] = fCount[i] = 0;

        foreach (DataRow row in ds.Tables[0].Rows)
        {
            DateTime time = (DateTime)row["sl_time"];
            if ((int)row["sl_errtype"] == 0) sCount[time.Hour]++;
            else fCount[time.Hour]++; ;
        }

        Chart2.Clear();
        Chart2.Series.Clear();

        Chart2.PlotArea.XAxis.AutoScale = false;
        for (int i = 0; i < 24; i++)
            Chart2.PlotArea.XAxis.AddItem(string.Format("{0}", i));

        // The fail series is created before the success series, so it is the first series on
        // Chart2; its blue colours are replaced by the yellow-to-orange gradient set below.
        Telerik.Charting.ChartSeries failSeries = Chart2.CreateSeries(GetLocalResourceObject("SendFailed").ToString(),
            System.Drawing.Color.Blue, System.Drawing.Color.BlueViolet, Telerik.Charting.ChartSeriesType.Bar);

        failSeries.Appearance.FillStyle.FillSettings.GradientMode = Telerik.Charting.Styles.GradientFillStyle.Horizontal;
        failSeries.Appearance.FillStyle.MainColor = System.Drawing.Color.FromArgb(253, 226, 0);
        failSeries.Appearance.FillStyle.SecondColor = System.Drawing.Color.FromArgb(253, 156, 0);

        Telerik.Charting.ChartSeries successSeries = Chart2.CreateSeries(GetLocalResourceObject("SentOK").ToString(),
            System.Drawing.Color.Blue, System.Drawing.Color.BlueViolet, Telerik.Charting.ChartSeriesType.Bar);

        successSeries.Appearance.FillStyle.FillSettings.GradientMode = Telerik.Charting.Styles.GradientFillStyle.Horizontal;
        successSeries.Appearance.FillStyle.MainColor = System.Drawing.Color.FromArgb(199, 243, 178);
        successSeries.Appearance.FillStyle.SecondColor = System.Drawing.Color.FromArgb(17, 147, 7);


        // Each hour is added to both series so the two series stay aligned with the 24 axis
        // labels.
        for (int i = 0; i < 24; i++)
        {
            successSeries.AddItem(sCount[i]);
            failSeries.AddItem(fCount[i]);
        }
    }

    protected string GetDateString(DateTime day)
    {
        if (day == _summaryDate)
            return GetLocalResourceObject("Total").ToString();

        return string.Format("{0:d}", day);
        
    }

    protected string GetErrorType(int errType)
    {
        // Error types 1, 2 and 3 map to DNS, TCP and SMTP; 0 and any other value print OK.
        switch (errType)
        {
            case 1: return "DNS";
            case 2: return "TCP";
            case 3: return "SMTP";
        }
        return "OK";
    }

    static DateTime _summaryDate = new DateTime(1900, 1, 1);
    /// <summary>
    /// A class and not a struct, so dict[day].successCount++ changes the stored object in place; a
    /// struct returned from the indexer could not be updated that way.
    /// </summary>
    private class StatValue {
        public StatValue() {
            successCount = failCount = 0;
            bytes = 0;
        }
        public int successCount;
        public int failCount;
        public long bytes;
    }


}
