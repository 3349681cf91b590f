/*
 * Builds a report over a chosen date range from two data sets: one bound directly to Grid1, and
 * one reduced to daily counts per spam type code. Grid2's data-source handler drives the daily
 * path. GetDailyData fills a dictionary with one entry per date in the range, and DrawChart1,
 * DrawChart2 and Grid2's table all read from that dictionary. Every spam type code is used
 * directly as an index into _spamName and into the per-day count arrays. ApplyButton rebinds both
 * grids so that new picker dates take effect.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Telerik.Web.UI;
using TORVINIA.MailCarrier;
using Telerik.Charting;
using StgBase = TORVINIA.MailCarrier.StgBase;

public partial class MailServer_Report_SmtprReport2 : System.Web.UI.Page,
    System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Marks the totals row in Grid2's table; GetDateString checks for this exact value to show the
    /// localized "Total" label instead of a date.
    /// </summary>
    private static DateTime _summaryDate = new DateTime(1900, 1, 1);
    /// <summary>
    /// Highest spam type code that is counted. Count arrays have this many slots plus one, so a
    /// code can be used directly as an index, and slot 0 stays unused.
    /// </summary>
    protected static int _spamTypeCount = 12;
    /// <summary>
    /// Indexed by spam type code, so it holds 15 entries (codes 0 to 14). DrawChart2 skips empty
    /// names, and GetSpamType returns "" for codes 0, 13 and 14.
    /// </summary>
    protected static string[] _spamName = { "", /* 0: PASSED */
        "DNS A",            /* 1: STG_SPAMTYPE_DNSA */
        "DNS MX",           /* 2: STG_SPAMTYPE_DNSMX */
        "SPF",              /* 3: STG_SPAMTYPE_SPF */
        "RBL",              /* 4: STG_SPAMTYPE_RBL */
        "SPAMOUT",          /* 5: STG_SPAMTYPE_SPAMOUT */
        "CONTENT",          /* 6: STG_SPAMTYPE_CONTENT */
        "VIRUS",            /* 7: STG_SPAMTYPE_VIRUS */
        "CHARSET",          /* 8: STG_SPAMTYPE_CHARSET */
        "FINCONSIST",          /* 9: STG_SPAMTYPE_FINCONSIST */
        "USRBLACK",         /* 10: STG_SPAMTYPE_USRBLACK */
        "FRONT",            /* 11: STG_SPAMTYPE_FRONT */
        "ATTACH",           /* 12: STG_SPAMTYPE_ATTACH */
        "", ""};

    /// <summary>
    /// Runs before any controls load, so the "{0:d}" date formats in the grid and chart axis follow
    /// the user's language.
    /// </summary>
    protected override void InitializeCulture()
    {
        // Obtain and set the Culture
        string language = WebUser.CurrentUser.UiLanguage;
        // Set the culture         
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(language);
        // CurrentCulture uses a specific culture because formatting needs a region; UI culture may
        // stay neutral and only picks resources such as the "Total" label.
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(language);
        base.InitializeCulture();
    }

    /// <summary>
    /// Counts for one day, one slot per spam type code.
    /// </summary>
    private class StatValue
    {
        public int[] spamCount;

        public StatValue()
        {
            // Holds 13 slots for the 12 counted codes plus the unused slot 0.
            spamCount = new int[_spamTypeCount + 1];
            for (int i = 0; i < spamCount.Length; i++) spamCount[i] = 0;
        }
    }
    /// <summary>
    /// Page_Load only sets defaults on the first request; on postbacks the pickers keep whatever
    /// the user chose.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // The default range runs from seven days ago to today. Both ends are inclusive, so it
            // covers 8 days.
            BeginDatePicker.SelectedDate = (System.DateTime.Today.AddDays(-7.0));
            EndDatePicker.SelectedDate = (System.DateTime.Today);
            // Newer schemas relabel type 5. Because _spamName is static, the new name stays in
            // place for later requests in the same process.
            if (GlobalConfig.SchemaVersion >= 716)
                _spamName[5] = "SPAMAS";
        }
    }

    /// <summary>
    /// Order matters here: GetDailyData must fill the dictionary before either chart or the table
    /// reads it.
    /// </summary>
    protected void Grid2_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        Dictionary<DateTime, StatValue> dailyData = new Dictionary<DateTime, StatValue>(107);
        GetDailyData(dailyData);
        DrawChart1(dailyData);
        DrawChart2(dailyData);

        DataTable table = new DataTable("DailySummary");
        table.Columns.Add("day", typeof(System.DateTime));

        table.Columns.Add("spf", typeof(System.Int32));
        table.Columns.Add("rbl", typeof(System.Int32));
        table.Columns.Add("spamout", typeof(System.Int32));
        table.Columns.Add("content", typeof(System.Int32));
        table.Columns.Add("virus", typeof(System.Int32));
        table.Columns.Add("charset", typeof(System.Int32));
        table.Columns.Add("finconsist", typeof(System.Int32));
        table.Columns.Add("usrblack", typeof(System.Int32));
        table.Columns.Add("attach", typeof(System.Int32));

        table.Columns.Add("total", typeof(System.Int32));

        int[] spamCount = new int[_spamTypeCount + 1];
        for (int i = 0; i < spamCount.Length; i++) spamCount[i] = 0;

        DateTime bt = BeginDatePicker.SelectedDate ?? System.DateTime.Today;
        DateTime et = EndDatePicker.SelectedDate ?? System.DateTime.Now;
        for (DateTime day = bt; day <= et; day = day.AddDays(1.0))
        {
            // This lookup works only because bt and et are computed exactly as in GetDailyData,
            // which created an entry for each of these dates.
            StatValue v = dailyData[day];
            DataRow row = table.NewRow();
            row["day"] = day;

            row["spf"] = v.spamCount[3];
            row["rbl"] = v.spamCount[4];
            row["spamout"] = v.spamCount[5];
            row["content"] = v.spamCount[6];
            row["virus"] = v.spamCount[7];
            row["charset"] = v.spamCount[8];
            row["finconsist"] = v.spamCount[9];
            row["usrblack"] = v.spamCount[10];
            row["attach"] = v.spamCount[12];
            // The subtotal sums all codes from 1 to 12. That includes DNS A, DNS MX and FRONT,
            // which have no column. For example, 2 SPF plus 3 FRONT gives total 5 while only SPF
            // shows 2.
            int subTotal = 0;
            // The same pass also adds each day's counts into spamCount, which the totals row below
            // uses.
            for (int i = 1; i <= _spamTypeCount; i++)
            {
                spamCount[i] += v.spamCount[i];
                subTotal += v.spamCount[i];
            }
            row["total"] = subTotal;
            table.Rows.Add(row);
        }
        // Total row
        {
            DataRow row = table.NewRow();
            // The sentinel date stands in for a real day so the "day" column can stay typed as
            // DateTime.
            row["day"] = _summaryDate;

            row["spf"] = spamCount[3];
            row["rbl"] = spamCount[4];
            row["spamout"] = spamCount[5];
            row["content"] = spamCount[6];
            row["virus"] = spamCount[7];
            row["charset"] = spamCount[8];
            row["finconsist"] = spamCount[9];
            row["usrblack"] = spamCount[10];
            row["attach"] = spamCount[12];
            int subTotal = 0;
            for (int i = 1; i <= _spamTypeCount; i++) subTotal += spamCount[i];
            row["total"] = subTotal;

            table.Rows.Add(row);
        }

        Grid2.DataSource = table;
        // Matches the relabelling of type 5 in Page_Load and DrawChart1.
        if (GlobalConfig.SchemaVersion >= 716)
            Grid2.MasterTableView.GetColumn("spamout").HeaderText ="SPAMAS";
    }

    protected void Grid1_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        // The range is passed with its end widened by one day, the same bound GetDailyData uses.
        DateTime bt = BeginDatePicker.SelectedDate ?? System.DateTime.Now;
        DateTime et = EndDatePicker.SelectedDate ?? System.DateTime.Now;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = StgBase.McspReport.McSmtprLogSelectIpSum(conn, bt, et.AddDays(1.0));
        Grid1.DataSource = ds;
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Rebind raises each grid's NeedDataSource again. For Grid2 this also redraws both charts.
        Grid1.Rebind();
        Grid2.Rebind();
    }

    /// <summary>
    /// Creates an entry for every date first, so days with no rows still appear with zero counts.
    /// </summary>
    private void GetDailyData(Dictionary<DateTime, StatValue> dailyData)
    {
        DateTime bt = BeginDatePicker.SelectedDate ?? System.DateTime.Today;
        DateTime et = EndDatePicker.SelectedDate ?? System.DateTime.Now;
        for (DateTime day = bt; day <= et; day = day.AddDays(1.0))
        {
            dailyData[day] = new StatValue();
        }

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // The end bound is one day after the end date, so rows stamped during the last selected
        // day are also returned.
        DataSet ds = StgBase.McspReport.McSmtprLogSelectDailySum(conn, bt, et.AddDays(1.0));
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            DateTime tt = (DateTime)row["sl_btime"];
            // Truncates the timestamp to its date to match the dictionary keys. A row stamped
            // 14:30 with type 4 adds one to that day's slot 4.
            DateTime day = new DateTime(tt.Year, tt.Month, tt.Day);
            int spamType = (int)row["sl_spamtype"];
            // Code 0 and codes above 12 are not counted.
            if (spamType > 0 && spamType <= _spamTypeCount)
                dailyData[day].spamCount[spamType]++;
        }
    }

    private void DrawChart1(Dictionary<DateTime, StatValue> dailyData)
    {
        DateTime bt = BeginDatePicker.SelectedDate ?? System.DateTime.Today;
        DateTime et = EndDatePicker.SelectedDate ?? System.DateTime.Now;
        Chart1.Clear();
        Chart1.Series.Clear();

        Chart1.PlotArea.XAxis.AutoScale = false;
        for (DateTime day = bt; day <= et; day = day.AddDays(1))
        {
            // One axis label per day, in the same order in which the series values are added
            // below.
            Chart1.PlotArea.XAxis.AddItem(String.Format("{0:d}", day));
        }
        int n = Chart1.PlotArea.XAxis.Items.Count;
        // Chooses the label step so at most about 15 labels show. For 8 days, k is 1 and every
        // label shows; for 31 days, k is 3 and labels 0, 3, 6 … 30 show, 11 in all.
        int k = n / 15 + 1;
        for (int i = 0; i < n; i++)
        {
            ChartAxisItem axisItem = Chart1.PlotArea.XAxis.Items[i];
            axisItem.Visible = (i % k) == 0;        // 每n天显示一个坐标轴名称
        }
        ChartSeries series1 = Chart1.CreateSeries("SPF", Color.Red,
            Color.PaleVioletRed, ChartSeriesType.Line);
        series1.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        series1.Appearance.PointMark.Border.Color = Color.Red;
        series1.Appearance.PointMark.Dimensions.Height = 6.0f;

        ChartSeries series2 = Chart1.CreateSeries("RBL", Color.DarkOrchid,
            Color.DarkOrange, ChartSeriesType.Line);
        series2.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        series2.Appearance.PointMark.Border.Color = Color.Violet;
        series2.Appearance.PointMark.Dimensions.Height = 6.0f;

        // Uses the same label switch as _spamName[5] so the legend agrees with the grid header.
        string str = GlobalConfig.SchemaVersion >= 716 ? "SPAMAS" : "SPAMOUT";
        ChartSeries series3 = Chart1.CreateSeries(str, Color.Gold,
            Color.Goldenrod, ChartSeriesType.Line);
        series3.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        series3.Appearance.PointMark.Border.Color = Color.Yellow;
        series3.Appearance.PointMark.Dimensions.Height = 6.0f;

        ChartSeries series4 = Chart1.CreateSeries("CONTENT", Color.DeepPink,
            Color.DeepSkyBlue, ChartSeriesType.Line);
        series4.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        series4.Appearance.PointMark.Border.Color = Color.Orange;
        series4.Appearance.PointMark.Dimensions.Height = 6.0f;

        ChartSeries series5 = Chart1.CreateSeries("VIRUS", Color.Brown,
            Color.DarkBlue, ChartSeriesType.Line);
        series5.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        series5.Appearance.PointMark.Border.Color = Color.Purple;
        series5.Appearance.PointMark.Dimensions.Height = 6.0f;

        ChartSeries series6 = Chart1.CreateSeries("CHARSET", Color.Lavender,
            Color.LavenderBlush, ChartSeriesType.Line);
        series6.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        series6.Appearance.PointMark.Border.Color = Color.LightBlue;
        series6.Appearance.PointMark.Dimensions.Height = 6.0f;

        ChartSeries series7 = Chart1.CreateSeries("USRBLACK", Color.Violet,
            Color.DarkViolet, ChartSeriesType.Line);
        series7.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        series7.Appearance.PointMark.Border.Color = Color.LightBlue;
        series7.Appearance.PointMark.Dimensions.Height = 6.0f;

        ChartSeries series8 = Chart1.CreateSeries("ATTACH", Color.Orange,
            Color.DarkOrange, ChartSeriesType.Line);
        series8.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        series8.Appearance.PointMark.Border.Color = Color.LightBlue;
        series8.Appearance.PointMark.Dimensions.Height = 6.0f;

        DateTime d;
        // Each series gets exactly one point per day, keeping it aligned with the axis items added
        // above. Codes 1, 2, 9 and 11 are not plotted.
        for (d = bt; d <= et; d = d.AddDays(1))
        {
            StatValue v = dailyData[d];
            series1.AddItem(v.spamCount[3]);
            series2.AddItem(v.spamCount[4]);
            series3.AddItem(v.spamCount[5]);
            series4.AddItem(v.spamCount[6]);
            series5.AddItem(v.spamCount[7]);
            series6.AddItem(v.spamCount[8]);
            series7.AddItem(v.spamCount[10]);
            series8.AddItem(v.spamCount[12]);
        }
    }

    /// <summary>
    /// Sums over every dictionary entry, which is the whole selected range, so the pie reflects the
    /// same totals as Grid2's totals row.
    /// </summary>
    private void DrawChart2(Dictionary<DateTime, StatValue> dailyData)
    {
        int[] spamCount = new int[_spamTypeCount + 1];
        for (int i = 0; i < spamCount.Length; i++) spamCount[i] = 0;

        foreach (KeyValuePair<DateTime, StatValue> item in dailyData)
        {
            for (int j = 1; j <= _spamTypeCount; j++)
            {
                spamCount[j] += item.Value.spamCount[j];
            }
        }
        int total = 0;
        // The total again includes every code from 1 to 12, so the slices below, which omit
        // several codes, can show percentages that add up to less than 100%.
        for (int i = 1; i <= _spamTypeCount; i++) total += spamCount[i];

        Chart2.Clear();
        Chart2.Series.Clear();
        ChartSeries series = Chart2.CreateSeries("s1", Color.Blue, Color.BlueViolet, ChartSeriesType.Pie);
        series.Appearance.FillStyle.MainColor = Color.Blue;
        series.Appearance.FillStyle.SecondColor = Color.Red;
        series.Appearance.LegendDisplayMode = ChartSeriesLegendDisplayMode.Value;

        Chart2.IntelligentLabelsEnabled = true;
        series.Appearance.Shadow.Blur = 10f;
        series.Appearance.Shadow.Distance = 3f;

        // Indexed by spam type code, not by slice position. The 15 entries cover codes 0 to 14.
        Color[] mainColor = { Color.Black, Color.Blue, Color.Green, Color.Red,
            Color.DarkOrchid, Color.Gold, Color.DeepPink, Color.Brown,
            Color.LightBlue, Color.Lavender, Color.LightSlateGray,
            Color.Violet, Color.Cyan, Color.Magenta, Color.LightSalmon
        };
        Color[] secondColor = { Color.Black, Color.LightBlue, Color.LightGreen, Color.Tomato,
            Color.Violet, Color.LemonChiffon, Color.LightPink, Color.IndianRed,
            Color.LightCyan, Color.LavenderBlush, Color.SlateGray,
            Color.DarkViolet, Color.DarkCyan, Color.DarkMagenta, Color.Salmon
        };

        // Starts at code 3 and skips empty names, FINCONSIST (9) and FRONT (11). That leaves the
        // same eight types as the line chart.
        for (int i = 3; i <= _spamTypeCount; i++)
        {
            if (_spamName[i].Length == 0 || i == 9 || i == 11)
                continue;

            // Each label shows the name, the count and the share of the total. For example, 30 of
            // 120 is formatted as 25.00 % in the current culture. If the total is 0, the share is
            // 0 to avoid dividing by zero.
            string str = string.Format("{0}: {1} ({2:p})", _spamName[i], spamCount[i],
                total > 0 ? ((double)spamCount[i]) / (total) : 0);
            ChartSeriesItem item = new ChartSeriesItem(spamCount[i], str);
            item.Name = _spamName[i];
            item.Appearance.FillStyle.MainColor = mainColor[i];
            item.Appearance.FillStyle.SecondColor = secondColor[i];
            item.Appearance.FillStyle.FillSettings.GradientMode = Telerik.Charting.Styles.GradientFillStyle.Emboss;
            series.Items.Add(item);
        }
    }

    /// <summary>
    /// Maps a code straight to its name. Any code outside 0 to 14 is out of the array's range.
    /// </summary>
    protected string GetSpamType(int spamtype)
    {
        return _spamName[spamtype];
    }

    protected string GetDateString(DateTime day)
    {
        // Only the totals row carries this value, because GetDailyData keys real rows by dates in
        // the selected range.
        if (day == _summaryDate)
        {
            return this.GetLocalResourceObject("Total").ToString();
        }
        return string.Format("{0:d}", day);
     }


}
