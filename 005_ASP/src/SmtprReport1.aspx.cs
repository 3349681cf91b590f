/*
 * Builds a mail-server report page of SMTP log statistics for a date range the user picks, shown
 * as a daily grid, a domain grid and two charts. Page_Load seeds the date pickers;
 * ApplyButton_Click rebinds both grids, and each grid's NeedDataSource handler queries the
 * database again for the current picker values. Grid1's handler turns the raw log rows into one
 * row per calendar day through CreateDailyTable, draws both charts from the same data, then
 * appends a total row. That total row is tagged with the sentinel date _summaryDate, which
 * GetDateString turns into a localized "TOTAL" label.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Drawing;
using Telerik.Web.UI;
using Telerik.Charting.Styles;

using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_Report_SmtprReport1 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
	/// <summary>
	/// Running totals for one calendar day, filled by CreateDailyTable as log rows are read.
	/// </summary>
	class StatValue
	{
		public int		recvCount, relayCount, spamCount, rtdsCount, overseasCount;
        public Int64	recvBytes, relayBytes;
		public StatValue()
		{
			recvCount = relayCount = spamCount = rtdsCount = overseasCount = 0;
			recvBytes = relayBytes = 0;
		}
	}
    /// <summary>
    /// Runs before controls are built, so the current user's language governs both date formatting
    /// ({0:d} in grids and chart axes) and the culture used to look up local resources such as the
    /// series labels.
    /// </summary>
    protected override void InitializeCulture()
    {
        string strLanguage = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(strLanguage);   //언어
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(strLanguage);//로케일

        base.InitializeCulture();
    }
	// the date that indicates 'summary'
	private static DateTime _summaryDate = new DateTime(1900, 1, 1);
	/// <summary>
	/// Defaults the range to the last seven days plus today on the first request only; on postback
	/// the user's own picker values are kept.
	/// </summary>
	protected void Page_Load(object sender, EventArgs e)
	{
		if (IsPostBack == false)
		{
			BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
			EndDatePicker.SelectedDate = DateTime.Today;
		}
	}

	/// <summary>
	/// Rebind makes each grid raise its NeedDataSource event, so both queries and both charts are
	/// rebuilt from the current picker values.
	/// </summary>
	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		// refresh
		Grid1.Rebind();
		Grid2.Rebind();
	}

	/// <summary>
	/// An empty picker falls back to the current date and time.
	/// </summary>
	protected void Grid1_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
	{
		DateTime beginDate = BeginDatePicker.SelectedDate ?? DateTime.Now;
		DateTime endDate = EndDatePicker.SelectedDate ?? DateTime.Now;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		// The day after the end date is passed as the upper bound, so the query can cover the
		// whole of the selected end day.
		DataSet ds = TORVINIA.MailCarrier.StgBase.McspReport.McSmtprLogSelectDailySum(conn, beginDate, endDate.AddDays(1));

		// Both charts are drawn here, before the summary row is appended, so the total never
		// appears as a chart point or axis label.
		DataTable dt = CreateDailyTable(ds);
		DrawChart1(dt);
		DrawChart2(ds);

		// add summary row

		int recvCount = 0;
		int relayCount = 0;
		int spamCount = 0;
		int rtdsCount = 0;
		int overseasCount = 0;
		Int64 recvBytes = 0;
		Int64 relayBytes = 0;
		// Adds up the per-day rows to build the grand total for the range.
		foreach (DataRow dr in dt.Rows)
		{
			recvCount += (int)dr["recvCount"];
            relayCount += (int)dr["relayCount"];
			spamCount += (int)dr["spamCount"];
            rtdsCount += (int)dr["rtdsCount"];
            overseasCount += (int)dr["overseasCount"];
			recvBytes += (long)dr["recvBytes"];
			relayBytes += (long)dr["relayBytes"];
		}
		DataRow sumRow = dt.NewRow();
		// The 1900-01-01 sentinel marks this row as the total; GetDateString shows it with the
		// TOTAL label instead of a date.
		sumRow["day"] = _summaryDate;
		sumRow["recvCount"] = recvCount;
		sumRow["relayCount"] = relayCount;
		sumRow["spamCount"] = spamCount;
        sumRow["rtdsCount"] = rtdsCount;
        sumRow["overseasCount"] = overseasCount;
		sumRow["recvBytes"] = recvBytes;
		sumRow["relayBytes"] = relayBytes;
		dt.Rows.Add(sumRow);

		Grid1.DataSource = dt;
	}

	/// <summary>
	/// Binds the per-domain totals for the same range straight to Grid2, with no reshaping.
	/// </summary>
	protected void Grid2_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
	{
		DateTime beginDate = BeginDatePicker.SelectedDate ?? DateTime.Now;
		DateTime endDate = EndDatePicker.SelectedDate ?? DateTime.Now;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet ds = TORVINIA.MailCarrier.StgBase.McspReport.McSmtprLogSelectDomainSum(conn, beginDate, endDate.AddDays(1)); ;
		Grid2.DataSource = ds;
	}

	/// <summary>
	/// Turns the raw log rows into exactly one row per day from begin to end inclusive, so days
	/// with no traffic still appear with zeros. For example, begin = 1 March and end = 3 March
	/// gives three rows even if the log has rows for 2 March only.
	/// </summary>
	protected DataTable CreateDailyTable(DataSet ds)
	{
		DateTime beginDate = BeginDatePicker.SelectedDate ?? DateTime.Today;
		DateTime endDate = EndDatePicker.SelectedDate ?? DateTime.Now;

		// Keyed by each day's midnight. Every log row's sl_btime must fall on a day in this range,
		// because the indexer below looks the day up without checking that it exists.
		Dictionary<DateTime, StatValue> hashTable = new Dictionary<DateTime, StatValue>();

		// add all days
		for (DateTime date = beginDate; date <= endDate; date = date.AddDays(1))
			hashTable[date] = new StatValue();

		DateTime day;
		DateTime midnight;
		int spamType;
		// add results
		foreach (DataRow dr in ds.Tables[0].Rows)
		{
			day = (DateTime)dr["sl_btime"];
			// Drops the time of day so the row lands in its day's bucket.
			midnight = new DateTime(day.Year, day.Month, day.Day);
			spamType = (int)dr["sl_spamtype"];

			// A type 0 row adds its recipient and relay counts. Any other type adds one per row
			// instead: 13 goes to rtdsCount, 14 to overseasCount, and every other nonzero type to
			// spamCount.
			if(spamType == 0) {
                hashTable[midnight].recvCount += (int)dr["sl_toaddrcount"];
                hashTable[midnight].relayCount += (int)dr["sl_relaycount"];
			} else {
				if(spamType == 13)
					hashTable[midnight].rtdsCount++;
                else if(spamType == 14)
                    hashTable[midnight].overseasCount++;
                else
					hashTable[midnight].spamCount++;
			}
            // Bytes are added for every row, whatever its spam type.
            hashTable[midnight].recvBytes += (int)dr["sl_recvbytes"];
			hashTable[midnight].relayBytes += (int)dr["sl_relaybytes"];
		}

		DataTable dt = new DataTable("DailySummary");
		dt.Columns.Add("day", typeof(DateTime));
		dt.Columns.Add("recvCount", typeof(int));
		dt.Columns.Add("relayCount", typeof(int));
		dt.Columns.Add("spamCount", typeof(int));
        dt.Columns.Add("rtdsCount", typeof(int));
        dt.Columns.Add("overseasCount", typeof(int));
		dt.Columns.Add("recvBytes", typeof(Int64));
		dt.Columns.Add("relayBytes", typeof(Int64));

		// insert values
		for (DateTime date = beginDate; date <= endDate; date = date.AddDays(1))
		{
			// Rows are written in date order by walking the same range again, not by enumerating
			// the dictionary.
			DataRow row = dt.NewRow();
			row["day"] = date;
			row["recvCount"] = hashTable[date].recvCount;
			row["relayCount"] = hashTable[date].relayCount;
			row["spamCount"] = hashTable[date].spamCount;
            row["rtdsCount"] = hashTable[date].rtdsCount;
            row["overseasCount"] = hashTable[date].overseasCount;
			row["recvBytes"] = hashTable[date].recvBytes;
			row["relayBytes"] = hashTable[date].relayBytes;

			dt.Rows.Add(row);
		}

		return dt;
	}

	/// <summary>
	/// Draws one area series per count column, with one x-axis label per day row.
	/// </summary>
	protected void DrawChart1(DataTable dt)
	{
		// Clearing first keeps a rebind from adding items and series on top of the previous ones.
		Chart1.Clear();
		Chart1.Series.Clear();

		Chart1.PlotArea.XAxis.AutoScale = false;
		foreach (DataRow dr in dt.Rows)
		{
			Chart1.PlotArea.XAxis.AddItem(string.Format("{0:d}", (DateTime)dr["day"]));
		}

		int itemCount = Chart1.PlotArea.XAxis.Items.Count;
		// Shows roughly 15 labels at most. With 31 days, jump = 31 / 15 + 1 = 3, so labels 0, 3,
		// 6, … stay visible; with 8 days jump is 1 and every label shows.
		int jump = itemCount / 15 + 1;
		for (int i = 0; i < itemCount; i++)
		{
			Telerik.Charting.ChartAxisItem chartAxisItem = Chart1.PlotArea.XAxis.Items[i];
			chartAxisItem.Visible = (i % jump == 0);
		}
        Telerik.Charting.ChartSeries chartSeries;
        chartSeries = Chart1.CreateSeries(this.GetLocalResourceObject("S1_01").ToString(), System.Drawing.Color.Blue, System.Drawing.Color.BlueViolet, Telerik.Charting.ChartSeriesType.Area);
        chartSeries.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        chartSeries.Appearance.PointMark.Border.Color = System.Drawing.Color.Blue;
        chartSeries.Appearance.PointMark.Dimensions.Height = 6;

        Telerik.Charting.ChartSeries chartSeries2;
        chartSeries2 = Chart1.CreateSeries(this.GetLocalResourceObject("S1_02").ToString(), System.Drawing.Color.Green, System.Drawing.Color.GreenYellow, Telerik.Charting.ChartSeriesType.Area);
        chartSeries2.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        chartSeries2.Appearance.PointMark.Border.Color = System.Drawing.Color.Green;
        chartSeries2.Appearance.PointMark.Dimensions.Height = 6;

        Telerik.Charting.ChartSeries chartSeries3;
        chartSeries3 = Chart1.CreateSeries(this.GetLocalResourceObject("S1_03").ToString(), System.Drawing.Color.Red, System.Drawing.Color.PaleVioletRed, Telerik.Charting.ChartSeriesType.Area);
        chartSeries3.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        chartSeries3.Appearance.PointMark.Border.Color = System.Drawing.Color.Red;
        chartSeries3.Appearance.PointMark.Dimensions.Height = 6;

        Telerik.Charting.ChartSeries chartSeries4;
        chartSeries4 = Chart1.CreateSeries(this.GetLocalResourceObject("S1_04").ToString(), System.Drawing.Color.DeepPink, System.Drawing.Color.DeepPink, Telerik.Charting.ChartSeriesType.Area);
        chartSeries4.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        chartSeries4.Appearance.PointMark.Border.Color = System.Drawing.Color.DeepPink;
        chartSeries4.Appearance.PointMark.Dimensions.Height = 6;

        Telerik.Charting.ChartSeries chartSeries5;
        chartSeries5 = Chart1.CreateSeries(this.GetLocalResourceObject("S1_05").ToString(), System.Drawing.Color.Yellow, System.Drawing.Color.YellowGreen, Telerik.Charting.ChartSeriesType.Area);
        chartSeries5.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        chartSeries5.Appearance.PointMark.Border.Color = System.Drawing.Color.Yellow;
        chartSeries5.Appearance.PointMark.Dimensions.Height = 6;

        // Each series gets one value per day, in the same order as the axis labels added above.
        foreach (DataRow dr in dt.Rows)
		{
			chartSeries.AddItem((int)dr["recvCount"]);
            chartSeries2.AddItem((int)dr["relayCount"]);
			chartSeries3.AddItem((int)dr["spamCount"]);
            chartSeries4.AddItem((int)dr["rtdsCount"]);
            chartSeries5.AddItem((int)dr["overseasCount"]);
		}
	}

    /// <summary>
    /// Buckets the log rows by hour of day (0–23) across the whole range and draws them as 100%
    /// stacked bars, so each hour shows the share of each kind of mail rather than absolute counts.
    /// </summary>
    protected void DrawChart2(DataSet ds)
    {
        int[] hourStat = new int[24];
        int[] hourSpamStat = new int[24];
        int[] hourRTDSStat = new int[24];
        int[] hourOverseasStat = new int[24];

        for (int i = 0; i < 24; i++)
            hourStat[i] = hourSpamStat[i] = hourRTDSStat[i] = hourOverseasStat[i] = 0;

        DateTime time;
        int spamType;

        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            time = (DateTime)dr["sl_btime"];
            spamType = (int)dr["sl_spamtype"];
            // Uses the same type rules as CreateDailyTable: type 0 adds its recipient count, and
            // any other type counts one row in the RTDS, overseas or spam bucket.
            if (spamType == 0)
                hourStat[time.Hour] += (int)dr["sl_toaddrcount"];
            else
            {
                if (spamType == 13)
                    hourRTDSStat[time.Hour] ++;
                else if(spamType == 14)
                    hourOverseasStat[time.Hour] ++;
                else
                    hourSpamStat[time.Hour] ++;
            }
        }

        // redraw
        Chart2.Clear();
        Chart2.Series.Clear();

        // Automatic scaling is turned off so the axis shows exactly the 24 hour labels added
        // below, in the same order as the bar values.
        Chart2.PlotArea.XAxis.AutoScale = false;
        for (int i = 0; i < 24; i++)
            Chart2.PlotArea.XAxis.AddItem(string.Format("{0}", i));

        Telerik.Charting.ChartSeries rtdsSeries;
        rtdsSeries = Chart2.CreateSeries(this.GetLocalResourceObject("S2_01").ToString(), System.Drawing.Color.Blue, System.Drawing.Color.BlueViolet, Telerik.Charting.ChartSeriesType.StackedBar100);
        rtdsSeries.Appearance.FillStyle.FillSettings.GradientMode = Telerik.Charting.Styles.GradientFillStyle.Linear;
        rtdsSeries.Appearance.FillStyle.MainColor = System.Drawing.Color.FromArgb(255, 116, 73);
        rtdsSeries.Appearance.FillStyle.SecondColor = System.Drawing.Color.FromArgb(255, 17, 37);

        Telerik.Charting.ChartSeries overseasSeries;
        overseasSeries = Chart2.CreateSeries(this.GetLocalResourceObject("S2_02").ToString(), System.Drawing.Color.Blue, System.Drawing.Color.BlueViolet, Telerik.Charting.ChartSeriesType.StackedBar100);
        overseasSeries.Appearance.FillStyle.FillSettings.GradientMode = Telerik.Charting.Styles.GradientFillStyle.Linear;
        overseasSeries.Appearance.FillStyle.MainColor = System.Drawing.Color.FromArgb(169, 10, 255);
        overseasSeries.Appearance.FillStyle.SecondColor = System.Drawing.Color.FromArgb(215, 96, 255);

        Telerik.Charting.ChartSeries spamSeries;
        spamSeries = Chart2.CreateSeries(this.GetLocalResourceObject("S2_03").ToString(), System.Drawing.Color.Blue, System.Drawing.Color.BlueViolet, Telerik.Charting.ChartSeriesType.StackedBar100);
        spamSeries.Appearance.FillStyle.FillSettings.GradientMode = Telerik.Charting.Styles.GradientFillStyle.Linear;
        spamSeries.Appearance.FillStyle.MainColor = System.Drawing.Color.FromArgb(253, 226, 0);
        spamSeries.Appearance.FillStyle.SecondColor = System.Drawing.Color.FromArgb(253, 156, 0);

		Telerik.Charting.ChartSeries normalSeries;
		normalSeries = Chart2.CreateSeries(this.GetLocalResourceObject("S2_04").ToString(), System.Drawing.Color.Blue, System.Drawing.Color.BlueViolet, Telerik.Charting.ChartSeriesType.StackedBar100);
		normalSeries.Appearance.FillStyle.FillSettings.GradientMode = Telerik.Charting.Styles.GradientFillStyle.Linear;
		normalSeries.Appearance.FillStyle.MainColor = System.Drawing.Color.FromArgb(199, 243, 178);
        normalSeries.Appearance.FillStyle.SecondColor = System.Drawing.Color.FromArgb(17, 147, 7);

		// S2_01 gets RTDS, S2_02 overseas, S2_03 spam and S2_04 normal mail. Keep the resource
		// labels in step with this mapping.
		for (int i = 0; i < 24; i++)
		{
			normalSeries.AddItem(hourStat[i]);
			spamSeries.AddItem(hourSpamStat[i]);
			rtdsSeries.AddItem(hourRTDSStat[i]);
            overseasSeries.AddItem(hourOverseasStat[i]);
        }
	}

	/// <summary>
	/// Returns the localized TOTAL text for the summary sentinel; for any other day it returns the
	/// short date pattern of the current culture.
	/// </summary>
	protected string GetDateString(DateTime day)
	{
		if (day == _summaryDate)
			return this.GetLocalResourceObject("TOTAL").ToString();
		return string.Format("{0:d}", day);
	}
}
